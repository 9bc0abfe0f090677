/*
 * Confirms a completed booking. Opening takes a BookingCompleteResponse, shows its subject and
 * messages, and enables the itinerary command; without a response the dialog closes at once. The
 * itinerary command navigates to the trip itinerary page with the response's cart GUID, and closes
 * the dialog only after that navigation has finished.
 */
using System;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Booking;

namespace ValdaDor.Mobile.Platform.ViewModels.Dialogs.Travel
{
    public class BookingSuccessViewModel : ValdaDorDialogViewModelBase
    {
        private BookingCompleteResponse _bookingResponse;
        private bool _hasItineraryAvailable;

        public BookingSuccessViewModel()
        {
            CloseOnBackgroundTap = false;
            UseBackgroundMask = true;
            GoToItineraryClickCommand = new DelegateCommand(goToItineraryAction);
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            if (parameters.TryGetValue("BookingResponse", out BookingCompleteResponse bookingResponse))
            {
                Title = bookingResponse.Message.Subject;
                // Messages are separated by a blank line. For example, "Booked" and "Seat 4A"
                // become "Booked", an empty line, then "Seat 4A".
                Message = String.Join("\r\n\r\n", bookingResponse.Message.Messages);
                BookingResponse = bookingResponse;
                // Set only together with BookingResponse, which the itinerary command relies on
                // when it reads CartGuid.
                HasItineraryAvailable = true;
            }
            else
            {
                CloseDialogAction();
            }
        }

        public override void OnDialogClosed() { }

        public BookingCompleteResponse BookingResponse
        {
            get => _bookingResponse;
            private set => SetProperty(ref _bookingResponse, value);
        }

        public bool HasItineraryAvailable
        {
            get => _hasItineraryAvailable;
            set => SetProperty(ref _hasItineraryAvailable, value);
        }

        public DelegateCommand GoToItineraryClickCommand { get; }

        private async void goToItineraryAction()
        {
            if (!HasItineraryAvailable) return;
            LoggingManager.Current.AddActionBreadcrumb("Trip Itinerary");
            // The itinerary page receives the cart GUID under the key Guid.
            await NavigationService?.NavigateToPageAsync("TripItineraryPage", new NavigationParameters
            {
                { "Guid", BookingResponse.CartGuid }
            });
            CloseDialogAction();
        }
    }
}
