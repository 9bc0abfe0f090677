/*
 * Declares trip REST calls in Services models, each taking the session Guid first. Unlike in
 * ITripItineraryRepository, no parameter has a default, and GetTripDocuments takes no cart Guid.
 * Adding a document returns an int, and deleting one returns a bool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Travel.Itinerary;
using ValdaDor.Mobile.Services.Models.Travel.Transfer;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for trips, trip documents and transfer updates.
    /// </summary>
    public interface ITripItineraryServiceClient
    {
        /// <summary>
        /// daysToGoBack has no default here, unlike the repository's 90.
        /// </summary>
        Task<List<TravelCartOverview>> GetItineraryTripList(Guid sessionGuid, bool includeFutureTrips, bool includePastTrips, int daysToGoBack);
        /// <summary>
        /// includeFilePayload comes before cartGuid here, the reverse of the repository's order.
        /// </summary>
        Task<List<TravelCart>> GetTripListDetails(Guid sessionGuid, bool includeFilePayload, Guid cartGuid);
        Task<List<TravelCartSummary>> GetFutureTripDetails(Guid sessionGuid);
        Task<List<FileTravelAttachmentDetail>> GetTripDocuments(Guid sessionGuid, int cartId, int itemNumber, bool includeFilePayload);
        Task<int> AddTripDocument(Guid sessionGuid, Guid cartGuid, int cartId, int itemNumber, short attachmentTypeId, FileStream file);
        Task<bool> DeleteDocument(Guid sessionGuid, Guid cartGuid, int cartId, int itemNumber, int attachmentId);
        Task<List<TransferUpdate>> GetTransferUpdates(Guid sessionGuid, Guid cartGuid, int itemNumber);
    }
}
