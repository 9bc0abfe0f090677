/*
 * Shows the fares of one ticket option and records the user's fare choice in the shared booking
 * state. On view creation, viewSetup reads the ticket and its search option from the navigation
 * parameters. If either is missing it shows an alert and goes back; otherwise it numbers each fare
 * and wires the page's two commands onto it. Choosing a fare builds a new ticket that keeps only
 * that fare, stores it on the search option and writes the option back into
 * BookingManager.Current.TicketSearchOptions by segment GUID. It then navigates to the next air
 * option still lacking a ticket, or to checkout when none is left.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Prism;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.StateManagers;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Base;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air
{
    public class FareSelectionViewModel : BookingBaseViewModel
    {
        /// <summary>
        /// Read from the optional "ReselectTicketOption" parameter, it stays false when that
        /// parameter is absent. selectFareAction passes it on unchanged in its navigation
        /// parameters.
        /// </summary>
        private bool _reselectTicketOption;
        private TicketOption _ticket;
        private IAirSearchOption _airTicketSearchOption;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FareSelectionViewModel" /> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="pageDialogService">The page dialog service interface.</param>
        public FareSelectionViewModel(INavigationService navigationService, IPageDialogService pageDialogService) 
            : base(navigationService, pageDialogService)
        {
            // Gives AirTicketSearchOption a non-null value until viewSetup replaces it with the
            // option passed in by navigation.
            AirTicketSearchOption = new AirTicketSearchOption();
            // These commands are created once and assigned to every fare in viewSetup, so a tap on
            // any fare reaches the same handler with that fare as the argument.
            SelectFareClickCommand = new DelegateCommand<Fare>(selectFareAction);
            ViewFareInformationClickCommand = new DelegateCommand(viewFareInformationAction);
        }
        
        /// <inheritdoc />
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }
        
        private async Task viewSetup()
        {
            // The early-return paths below leave the content in the loading state; only a complete
            // setup switches it to ShowContent.
            ChangeContentStatus(LoadingStatus.Loading);
            
            SetPageTitle("Select a Fare");
            
            //Page Params
            if (!NavigationParameters.TryGetValue("SelectedTicket", out TicketOption ticket))
            {
                // The ticket and its search option are both required; without either the user is
                // alerted and sent back, and nothing else on the page is set up.
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Error),
                    LocalizationHelper.Localize(LocalizationKey.ErrorSelectTicket),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Unable To Select Select Ticket");

                await NavigationService.GoBackAsync();
                return;
            }

            if (!NavigationParameters.TryGetValue("SelectedTicketSearchOption", out IAirSearchOption searchOption))
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Error),
                    LocalizationHelper.Localize(LocalizationKey.ErrorSelectTicketSearchOption),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Unable To Select Ticket Search Option");

                await NavigationService.GoBackAsync();
                return;
            }

            // Unlike the two parameters above, this one is optional, and a missing value leaves
            // the flag false.
            NavigationParameters.TryGetValue("ReselectTicketOption", out _reselectTicketOption);
            
            //End Page Params
            AirTicketSearchOption = searchOption;

            //Setup Fares
            foreach (var fareOption in ticket.Fares)
            {
                // Titles are 1-based positions in the fare list, so the first fare becomes "Fare
                // 1" and the third "Fare 3".
                fareOption.FareTitle = "Fare " + (ticket.Fares.IndexOf(fareOption) + 1);
                // Each fare carries the page's commands so that its own row in the view can bind
                // to them.
                fareOption.SelectFareClickCommand = SelectFareClickCommand;
                fareOption.ViewFareInformationClickCommand = ViewFareInformationClickCommand;
            }

            // Ticket is assigned only after its fares are titled and wired, so the change
            // notification exposes fully prepared fares.
            Ticket = ticket;
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        ///     Gets or sets the ticket.
        /// </summary>
        public TicketOption Ticket
        {
            get => _ticket;
            private set => SetProperty(ref _ticket, value);
        }

        /// <summary>
        ///     Gets or sets the search option.
        /// </summary>
        public IAirSearchOption AirTicketSearchOption
        {
            get => _airTicketSearchOption;
            private set => SetProperty(ref _airTicketSearchOption, value);
        }

        /// <summary>
        ///     Gets or sets the select fare click command.
        /// </summary>
        private DelegateCommand<Fare> SelectFareClickCommand { get; }

        /// <summary>
        ///     Gets or sets the show flight information click command.
        /// </summary>
        public DelegateCommand ViewFareInformationClickCommand { get; set; }
        
        [SuppressMessage("ReSharper", "ArrangeMethodOrOperatorBody")]
        private async void selectFareAction(Fare fare)
        {
            // A null argument from the view is ignored.
            if (fare == null) return;
            
            if (Ticket != null)
            {
                // A new TicketOption is built from Ticket and then trimmed to the chosen fare; for
                // example, with fares of Ids A, B and C and B chosen, only B remains in the stored
                // ticket.
                var newTicket = new TicketOption(Ticket);

                newTicket.Fares.RemoveAll(x => x.Id != fare.Id);
                AirTicketSearchOption.SelectedTicket = newTicket;
            }

            // Policy status is recomputed from the stored ticket, which now holds the single
            // chosen fare, and the option's step is marked complete.
            AirTicketSearchOption.IsInPolicy = AirTicketSearchOption.SelectedTicket.IsInPolicy();
            AirTicketSearchOption.UpdateTicketStepStatus(Models.PlatformModels.Steps.CartStep.CartStepStatusType.Complete);
            
            // The option is matched in the shared list by SegmentGuid; if no match is found the
            // method stops without navigating, although the option itself was already updated
            // above.
            var index = BookingManager.Current.TicketSearchOptions.FindIndex(x => x.SegmentGuid == AirTicketSearchOption.SegmentGuid);

            if (index == -1) return;
            
            // Writes the updated option back in place so that later pages reading BookingManager
            // see the choice.
            BookingManager.Current.TicketSearchOptions[index] = AirTicketSearchOption;
            
            // Finds the first AirTicketSearchOption that still has no selected ticket; whether one
            // exists decides between the next selection page and checkout.
            var nextItem
                = BookingManager.Current.TicketSearchOptions
                    .FirstOrDefault(x => x is AirTicketSearchOption { SelectedTicket: null });

            // The next option, possibly null, and the reselect flag are sent onward in every
            // branch below.
            var navigationParams = new NavigationParameters
            {
                { "SelectedTicketSearchOption", nextItem },
                { "ReselectTicketOption", _reselectTicketOption }
            };
            
            if (nextItem == null)
            {
                // When reselecting, the handler goes back with the parameters instead of opening
                // the checkout page.
                if (_reselectTicketOption)
                {
                    LoggingManager.Current.AddActionBreadcrumb("Checkout Travel");

                    await NavigationHandler.GoBackAsync(NavigationService, 2,
                        navigationParams);
                    
                    return;
                }
                
                LoggingManager.Current.AddActionBreadcrumb("Checkout Travel");
                
                await
                    NavigationHandler.NavigateToPageAsync(NavigationService, "CheckoutTravelPage", _reselectTicketOption ? 2 : 5, navigationParams);
            }
            else
            {
                LoggingManager.Current.AddActionBreadcrumb("Ticket Option Selection");
                
                // Another option still needs a ticket, so the option selection page opens with it
                // under "SelectedTicketSearchOption".
                await
                    NavigationHandler.NavigateToPageAsync(NavigationService, NavigationConstants.TicketOptionSelectionPage, 2, navigationParams);
            }
        }

        private async void viewFareInformationAction()
        {
            // Returns early while a dialog is already open, so a second tap does not request
            // another fare rules dialog.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;
            
            // The dialog service is taken from the application container rather than from the
            // constructor.
            var dialogService = (IDialogService)PrismApplicationBase.Current.Container.Resolve(typeof(IDialogService));
            
            if (Ticket == null) return;
            
            // The dialog receives the whole ticket, with all of its fares, under "TicketDetails".
            var x = new DialogParameters
            {
                { "TicketDetails", Ticket }
            };
            
            var dialogParameters = x;

            LoggingManager.Current.AddActionBreadcrumb("Fare Rules Dialog");

            var result
                = await dialogService.ShowDialogAsync("FareRulesDialog", dialogParameters);
            
            if (result.Exception != null)
            {
                return;
            }
        }
    }
}
