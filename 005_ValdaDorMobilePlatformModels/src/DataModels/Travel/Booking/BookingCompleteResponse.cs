/*
 * Carries the result of finishing a booking. It holds a success flag, a response type, a message,
 * the cart's id and Guid, the trip name and reference, and two timestamps. All are bindable and
 * notify only on change.
 */
using System;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Booking;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Booking
{
    public class BookingCompleteResponse : BindableBase
    {
        private bool _success = false;
        /// <summary>
        /// An unfilled response reads as Success false, ResponseType Undefined and CartId -1. A
        /// reader can tell that no result was set from these values.
        /// </summary>
        private BookingResponseType _responseType = BookingResponseType.Undefined;
        private BookingMessage _message = new BookingMessage();
        private int _cartId = -1;
        private Guid _cartGuid;
        private string _tripName = "";
        private string _tripReference = "";
        /// <summary>
        /// Each timestamp reads DateTime.Now separately while the object is built. The two start at
        /// or within a few ticks of each other, not at one shared value, until a caller sets them.
        /// </summary>
        private DateTime _timeReceived = DateTime.Now;
        private DateTime _timeCompleted = DateTime.Now;

        public bool Success
        {
            get => _success;
            set => SetProperty(ref _success, value);
        }
        public BookingResponseType ResponseType
        {
            get => _responseType;
            set => SetProperty(ref _responseType, value);
        }
        public BookingMessage Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
        public int CartId
        {
            get => _cartId;
            set => SetProperty(ref _cartId, value);
        }
        public Guid CartGuid
        {
            get => _cartGuid;
            set => SetProperty(ref _cartGuid, value);
        }
        public string TripName
        {
            get => _tripName;
            set => SetProperty(ref _tripName, value);
        }
        public string TripReference
        {
            get => _tripReference;
            set => SetProperty(ref _tripReference, value);
        }
        public DateTime TimeReceived
        {
            get => _timeReceived;
            set => SetProperty(ref _timeReceived, value);
        }
        public DateTime TimeCompleted
        {
            get => _timeCompleted;
            set => SetProperty(ref _timeCompleted, value);
        }
    }
}
