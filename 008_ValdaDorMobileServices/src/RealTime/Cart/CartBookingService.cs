/*
 * Keeps a SignalR hub connection for cart booking tied to one session GUID, sends corporate and
 * leisure booking requests over it, and publishes the status update that the server pushes back
 * through the BookingComplete subject. Connect reuses a live connection for the same session and
 * tears it down and rebuilds it when the session changes.
 */
using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.RealTime;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Cart.Response;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Complete;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure;
using ValdaDor.Shared.ServiceClient.Socket;

namespace ValdaDor.Mobile.Services.RealTime.Cart
{
    public class CartBookingService : RealTimeService, ICartBookingService
    {
        private readonly ValdaDorServiceConfiguration _configuration;


        public CartBookingService(ValdaDorServiceConfiguration configuration)
        {
            _configuration = configuration;
            // The subject is created once per service instance, and the response handler completes
            // it after the first update.
            BookingComplete = new Subject<CorporateStatusUpdate>();
        }

        /// <summary>
        /// Holds the session GUID the current connection was set up with; Connect compares against
        /// it to decide whether a live connection belongs to another session.
        /// </summary>
        public Guid _currentSessionGuid { get; set; }
        public Subject<CorporateStatusUpdate> BookingComplete { get; set; }

        public async Task Connect(Guid sessionGuid)
        {
            // Example: connected for session A, Connect(B) stops the connection and clears
            // registered responses, so the block below sees a non-connected state and rebuilds for
            // B; Connect(A) while connected for A skips both blocks.
            if (_currentSessionGuid != sessionGuid && 
                Connection != null && Connection.State == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
            {
                await Connection.StopAsync();
                ClearResponses();
            }

            if (Connection == null || 
                Connection.State != Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
            {
                // The session is recorded only when a new connection is built, so it always
                // matches the one passed to Setup.
                _currentSessionGuid = sessionGuid;

                Setup(_configuration.ValdaDorDomain, CartServiceConstants.BookingHub(), _currentSessionGuid, false);

                AddResponse<CorporateStatusUpdate>("ReceiveBookingResponse", (response) =>
                {
                    BookingComplete.OnNext(response);
                    // With an Rx Subject, OnCompleted ends all subscriptions and later OnNext
                    // calls are ignored, so subscribers see exactly one booking status per
                    // subject.
                    BookingComplete.OnCompleted();
                });

                await Connect();
            }
        }

        public async Task<RequestOutcome<TravelCartResponse>> SubmitCorporateBooking(TravelCart cart)
        {
            // Invokes the hub method named SendBookingRequest and returns the awaited outcome
            // unchanged.
            var confirmation = await SendRequest<TravelCart, RequestOutcome<TravelCartResponse>>("SendBookingRequest", cart);

            return confirmation;
        }
        
        public async Task<RequestOutcome<TravelCartResponse>> SubmitLeisureBooking(BookingRequest request)
        {
            var confirmation = await SendRequest<BookingRequest, RequestOutcome<TravelCartResponse>>("SendLeisureBookingRequest", request);

            return confirmation;
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an ICartBookingService
        /// reference; it forwards to the base class Disconnect.
        /// </summary>
        Task ICartBookingService.Disconnect()
        {
            return base.Disconnect();
        }
    } 
}
