/*
 * Receives corporate cart status updates as an observer and turns each one into a
 * BookingCompleteResponse. It stores that response on BookingManager.Current, then announces it
 * through MessagingCenter under "Cart_BookingResponse". When the stream completes, the injected
 * cart booking service is disconnected.
 */
using System;
using ValdaDor.Mobile.Abstractions.RealTime;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Booking;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Services.StateManagers;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Services.Observers
{
    public class TravelBookingResultHandler : IObserver<ValdaDor.Mobile.Services.Models.Cart.Response.CorporateStatusUpdate>
    {
        private readonly ICartBookingService _cartBookingService;
        
        public TravelBookingResultHandler(ICartBookingService cartBookingService)
        {
            _cartBookingService = cartBookingService;
        }

        public void OnCompleted()
        {
            _cartBookingService.Disconnect();
        }

        public void OnError(Exception error)
        {
        }

        public void OnNext(
            ValdaDor.Mobile.Services.Models.Cart.Response.CorporateStatusUpdate
                value)
        {
            try
            {
                // The response is stored before the message is sent, so subscribers that read
                // BookingManager.Current.BookingResponse on receipt see this update; if mapping or
                // storing throws, no message is sent.
                var response = mapBookingResponse(value);
                BookingManager.Current.BookingResponse = response;
                MessagingCenter.Send(this, "Cart_BookingResponse");
            }
            catch (Exception)
            {
            }
        }

        private BookingCompleteResponse mapBookingResponse(
            ValdaDor.Mobile.Services.Models.Cart.Response.CorporateStatusUpdate value)
        {
            // A null trip name, trip reference, message subject or message list becomes an empty
            // value, so a missing Message still yields a BookingMessage with an empty subject and
            // list.
            var response = new BookingCompleteResponse
            {
                Success = value.Success,
                CartId = value.CartId,
                CartGuid = value.CartGuid,
                TimeCompleted = value.TimeCompleted,
                TimeReceived = value.TimeReceived,
                TripName = value.TripName ?? "",
                TripReference = value.TripReference ?? "",
                Message = new BookingMessage
                {
                    Subject = value.Message?.Subject ?? "",
                    Messages = value.Message?.Messages ?? new System.Collections.Generic.List<string>()
                },
                ResponseType = Cart.BookingResponseTypeFromService(value.ResponseType)
            };
            return response;
        }
    }
}
