/*
 * Declares trip reads and trip document changes in Platform types. Every read takes getCached
 * defaulting to false, but the add and delete do not. Trip lists choose future and past trips and
 * how many days to go back, which defaults to 90. Documents are addressed by the cart Guid, cart
 * id and item number together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Itinerary;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Transfer;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Trips, trip details, trip documents and transfer updates.
    /// </summary>
    public interface ITripItineraryRepository
    {
        Task<Result<List<TravelCartOverview>>> GetTripList(bool includeFutureTrips, bool includePastTrips, int daysToGoBack = 90, bool getCached = false);
        Task<Result<List<TravelCart>>> GetTripListDetails(Guid cartGuids, bool includeFilePayloads = true, bool getCached = false);
        Task<Result<List<TravelCartSummary>>> GetFutureTripDetails(bool getCached = false);
        /// <summary>
        /// includeFilePayload has no default here, unlike GetTripListDetails, where it defaults to
        /// true.
        /// </summary>
        Task<Result<List<AttachmentTravel>>> GetTripDocuments(Guid cartGuid, int cartId, int itemNumber, bool includeFilePayload, bool getCached = false);
        /// <summary>
        /// Returns ResultPrimitive&lt;int&gt;, while deletion returns only ResultBase.
        /// </summary>
        Task<ResultPrimitive<int>> AddTripDocument(Guid cartGuid, int cartId, int itemNumber, short attachmentTypeId, FileStream fileStream);
        Task<ResultBase> DeleteTripDocument(Guid cartGuid, int cartId, int itemNumber, int attachmentId);
        Task<Result<List<TransferUpdate>>> GetTransferUpdates(Guid cartGuid, int itemNumber, bool getCached = false);
    }
}
