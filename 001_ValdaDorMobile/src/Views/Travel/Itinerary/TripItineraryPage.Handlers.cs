/*
 * Shows the trip's actions in an action sheet and runs the view model command whose caption was
 * chosen. A second handler starts a new booking. Each caption constant is both the text shown and
 * the value the switch matches, so one edit changes both.
 */
using System;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Views.Travel.Itinerary
{
    /// <summary>
    /// The click handlers TripItineraryPage.xaml names, running the view model's trip commands.
    /// </summary>
    public partial class TripItineraryPage
    {
        private const string RefreshTripAction = "Refresh trip";
        private const string AddDocumentAction = "Add document";
        private const string OpenExpenseClaimAction = "Open expense claim";

        private async void TripActions_Clicked(object sender, EventArgs e)
        {
            var selection = await DisplayActionSheet("Select an Action Below", "Cancel", null,
                RefreshTripAction, AddDocumentAction, OpenExpenseClaimAction);

            // Cancel, or closing the sheet without a choice, matches no case, so no command runs.
            switch (selection)
            {
                case RefreshTripAction:
                    ViewModel.RefreshTripClickCommand.Execute();
                    break;
                case AddDocumentAction:
                    ViewModel.AddDocumentClickCommand.Execute();
                    break;
                case OpenExpenseClaimAction:
                    ViewModel.OpenExpenseClaimClickCommand.Execute();
                    break;
            }
        }

        /// <summary>
        /// A new trip for the traveller starts as a new booking.
        /// </summary>
        private async void AddNewUserTripClickCommand_Clicked(object sender, EventArgs e)
        {
            // Navigates through the view model's navigation service directly rather than through a
            // command.
            await ViewModel.NavigationService.NavigateToPageAsync(NavigationConstants.NewBookingPage);
        }
    }
}
