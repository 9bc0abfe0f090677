/*
 * The travel menu sets itself up the first time it becomes active, then shows booking options
 * according to remote feature toggles. IsActiveAction runs SetupPage once per instance. viewSetup
 * loads the logged-in user and sends the app to login if that fails. It then reads two toggles
 * that set the visibility flags and store a server message for later. The click commands check the
 * connection, show that message if there is one, and navigate to the booking, trips or rewards
 * pages.
 */
using System;
using Prism;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel
{
    public class TravelMenuViewModel : ValdaDorViewModelBase, IActiveAware
    {
        private string _serverMessage;
        private readonly IAuthRepository _authRepository;

        private bool _showBookTripOption;
        private bool _showRewardBookTripOption;
        /// <summary>
        /// Guards setup so that it runs once per instance, however many times IsActiveAction is
        /// invoked.
        /// </summary>
        private bool _alreadySetup = false;

        public TravelMenuViewModel(
            IAuthRepository authRepository,
            INavigationService navigationService, 
            IPageDialogService pageDialogService) : base(navigationService, pageDialogService)
        {
            _authRepository = authRepository;
            _serverMessage = "";
            setupDefaultContext();

            SetupPage = new DelegateCommand(viewSetup);
            BookTravelClickCommand = new DelegateCommand(bookTravelAction);
            MyTripsClickCommand = new DelegateCommand(myTripsAction);
            BookRewardsClickCommand = new DelegateCommand(bookRewardsAction);

            // Setup waits for activation instead of running in the constructor. The flag is set
            // before Execute, so a second activation during an unfinished async setup does not
            // start it again.
            IsActiveAction = () =>
            {
                if (_alreadySetup) return;
                _alreadySetup = true;
                SetupPage.Execute();
            };
        }

        private void setupDefaultContext()
        {
        }
        
        private async void viewSetup()
        {
            // The content stays in the loading state until both toggles have been read.
            ChangeContentStatus(LoadingStatus.Loading);
            SetPageTitle();
            
            var loginResult = await _authRepository.GetLoggedInUser();
            // If the user cannot be loaded, an error alert is shown and the app goes to login; the
            // loading status is not changed on this path.
            if (loginResult.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    LocalizationHelper.Localize(LocalizationKey.MessageTextUnableToLoadProfile),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                
                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Failed To Fetch Logged-in User");
                await NavigationHandler.NavigateToLogin(NavigationService);                
                return;
            }

            var travelBookingConfig = RemoteConfigManager.Current.GetFeatureToggleConfig("book-now-toggle");
            // A toggle counts only when it was read successfully and its variation is Available;
            // otherwise the option stays hidden, since both flags start as false.
            if (travelBookingConfig.IsSuccess && travelBookingConfig.Data.VariationType == VariationType.Available)
            {                
                ShowBookTripOption = true;                
                // A null message is not equal to string.Empty and is still assigned;
                // bookTravelAction's IsNullOrEmpty check treats it the same as no message.
                if (travelBookingConfig.Data.Message != string.Empty)
                {
                    _serverMessage = travelBookingConfig.Data.Message;
                }
            }

            var rewardsBookingConfig = RemoteConfigManager.Current.GetFeatureToggleConfig("book-rewards-travel-toggle");
            if (rewardsBookingConfig.IsSuccess && rewardsBookingConfig.Data.VariationType == VariationType.Available)
            {
                ShowRewardBookTripOption = true;
            }

            // Called with its default argument once both toggles have been read, which ends the
            // loading state set at the start.
            ChangeContentStatus();
        }

        /// <summary>
        /// A null or empty title falls back to "Travel".
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Travel";
            }
            else
                PageTitle = pageTitle;
        }

        #region Properties

        public bool ShowBookTripOption
        {
            get => _showBookTripOption;
            set => SetProperty(ref _showBookTripOption, value);
        }

        public bool ShowRewardBookTripOption
        {
            get => _showRewardBookTripOption;
            set => SetProperty(ref _showRewardBookTripOption, value);
        }
        #endregion
        
        
        #region Commands

        public DelegateCommand SetupPage { get; }
        public DelegateCommand BookTravelClickCommand { get; }
        public DelegateCommand MyTripsClickCommand { get; }
        
        public DelegateCommand BookRewardsClickCommand { get; }
        #endregion

        #region Actions

        private async void bookTravelAction()
        {
            // Booking needs a connection; when offline, the user sees an alert and nothing is
            // navigated.
            if (!IsDeviceOnline())
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    LocalizationHelper.Localize(LocalizationKey.ConnectionIsRequired),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                return;
            }

            // The server message is only informational: after the user dismisses it, navigation
            // carries on.
            if (!string.IsNullOrEmpty(_serverMessage))
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), _serverMessage, 
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));                
            }

            LoggingManager.Current.AddActionBreadcrumb("Book Travel");
            await NavigationHandler.NavigateToPageAsync(NavigationService, "NewBookingPage");
        }

        private async void myTripsAction()
        {
            // MyTripsPage gets FromTravelMenu set to true; this action makes no connectivity check
            // and shows no server message.
            var navigationParameters =  new NavigationParameters
            {
                { "FromTravelMenu", true}
            };
            
            LoggingManager.Current.AddActionBreadcrumb("My Trips");
            await NavigationHandler.NavigateToPageAsync(NavigationService, "MyTripsPage", navigationParameters);
        }
        
        private async void bookRewardsAction()
        {
            // Rewards booking has the same offline guard as travel booking, but it never shows the
            // stored server message.
            if (!IsDeviceOnline())
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    LocalizationHelper.Localize(LocalizationKey.ConnectionIsRequired),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                return;
            }
            
            LoggingManager.Current.AddActionBreadcrumb("Rewards Book Now");
            await NavigationHandler.NavigateToPageAsync(NavigationService, "RewardsBookNowWebPage");
        }
        #endregion
    }
}
