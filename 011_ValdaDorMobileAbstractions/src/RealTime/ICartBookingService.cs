/*
 * Contract for the real-time booking connection: Connect with a session Guid, submit a corporate
 * cart or a leisure request, then Disconnect; both submits return a TravelCartResponse outcome.
 */
using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Cart.Response;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Complete;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure;

namespace ValdaDor.Mobile.Abstractions.RealTime
{
    /// <summary>
    /// Real-time connection to the booking hub; booking outcomes arrive on BookingComplete.
    /// </summary>
    public interface ICartBookingService
    {
        /// <summary>
        /// A Reactive Subject that callers subscribe to for CorporateStatusUpdate values.
        /// </summary>
        Subject<CorporateStatusUpdate> BookingComplete { get; set; }
        Task Connect(Guid sessionGuid);
        Task<RequestOutcome<TravelCartResponse>> SubmitCorporateBooking(TravelCart cart);
        Task<RequestOutcome<TravelCartResponse>> SubmitLeisureBooking(BookingRequest request);
        Task Disconnect();
    }
}
