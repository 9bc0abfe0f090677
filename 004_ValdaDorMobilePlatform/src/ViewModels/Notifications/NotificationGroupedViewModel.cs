using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Notifications;
using ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Notifications
{
    /// <summary>
    /// ViewModel for grouped notifications page
    /// </summary>
    public class NotificationGroupedViewModel : ValdaDorViewModelBase
    {
        /// <summary>
        /// Interface reference
        /// </summary>
        private readonly IPushNotificationRepository _pushNotificationRepository;

        /// <summary>
        /// Interface reference
        /// </summary>
        private readonly IPushNotificationService _pushNotificationService;

        /// <summary>
        /// Context reference
        /// </summary>
        private readonly NotificationMenuContext _context;

        /// <summary>
        /// ViewModel default constructor
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="pageDialogService"></param>
        public NotificationGroupedViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IPushNotificationRepository pushNotificationRepository, IPushNotificationService pushNotificationService) : base(navigationService, pageDialogService)
        {
            //Api repository reference
            this._pushNotificationRepository = pushNotificationRepository;
            
            //Push notification service reference
            this._pushNotificationService = pushNotificationService;

            //ViewModel Context reference
            this._context = new NotificationMenuContext();

            //Commands
            SelectNotificationGroupClickCommand = new DelegateCommand<PushNotificationGroup>(this.selectNotificationGroupAction);
            // Refresh always fetches with caching turned off. Only the initial setup honours the
            // LoadFromCache navigation parameter.
            RefreshNotificationsClickCommand = new DelegateCommand(this.refreshNotificationsAction);

            //Subscriptions
            MessagingCenter.Subscribe<NotificationDetailListViewModel, int>(this, "Notification_GroupReadUpdate", handleNotificationGroupUpdated);

            //Setup default view context
            setupDefaultContext();
        }

        /// <summary>
        /// OnViewCreated method
        /// </summary>
        /// <returns></returns>
        protected override async Task OnViewCreated()
        {
            //Perform Page Setup
            await viewSetup();
        }

        /// <summary>
        /// Setup default view context paremeters
        /// </summary>
        private void setupDefaultContext()
        {
            //Set Page Title
            this.SetPageTitle("Notifications");
        }

        /// <summary>
        /// Page Setup
        /// </summary>
        /// <returns></returns>
        private async Task viewSetup()
        {
            //Setup loading state
            ChangeContentStatus(LoadingStatus.Loading);

            //Load from cache
            var retrieveCached = false;
            // LoadFromCache is optional. When it is absent, or holds something other than a bool,
            // the fetch asks for fresh data instead of the cached copy.
            if (NavigationParameters.ContainsKey("LoadFromCache"))
            {
                // A pattern match is used instead of a cast, so a wrongly typed parameter falls
                // back to false instead of throwing.
                if (NavigationParameters["LoadFromCache"] is bool loadFromCache)
                {
                    // The repository receives this flag as its only argument, so true means a
                    // cached result is acceptable on this pass.
                    retrieveCached = loadFromCache;
                }
            }

            //Get the notifications
            var pushMessageResult = await this._pushNotificationRepository.GetGroupedMessages(retrieveCached);

            //Quit if failed
            if (pushMessageResult != null && pushMessageResult.HasFailed && !pushMessageResult.HasCachedData)
            {
                //Failed to complete
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), pushMessageResult.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                //Setup loading state
                ChangeContentStatus(LoadingStatus.NoContent);

                //Quit
                return;
            }

            //See if displaying result with cached data
            if (pushMessageResult.HasFailed && pushMessageResult.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning),
                    pushMessageResult.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

            //Binding
            PushMessageGroupList = new ObservableCollection<PushNotificationGroup>(pushMessageResult.Data);
            // Only a non-empty list shows content. An empty result, including a cache hit that
            // returned no groups, falls through to NoContent below.
            if (PushMessageGroupList.Count > 0)
            {
                //Check if notification Id available
                if (NavigationParameters.TryGetValue("Id", out int id))
                {
                    //Select the notification and read in detail
                    var pushGroup = PushMessageGroupList.FirstOrDefault(x => x.Notifications.Any(n => n.Id == id));
                    // If no loaded group contains a notification with that Id, nothing is opened
                    // and the grouped list is shown as usual.
                    if (pushGroup != null)
                    {
                        // The command is used so this path goes through the same breadcrumb and
                        // navigation as a tap on a group. It is async void, so the content status
                        // below is set without waiting for the navigation to finish.
                        this.SelectNotificationGroupClickCommand.Execute(pushGroup);
                    }
                }

                //Setup loading state
                ChangeContentStatus(LoadingStatus.ShowContent);
                // The return skips the NoContent status that follows.
                return;
            }
            
            //Setup loading state
            ChangeContentStatus(LoadingStatus.NoContent);
        }

        /// <summary>
        /// Set page title
        /// </summary>
        /// <param name="pageTitle"></param>
        public override void SetPageTitle(string pageTitle = "")
        {
            //Check if title is empty. Clear the title
            if(string.IsNullOrEmpty(pageTitle))
            {
                // An empty or null title is normalised to an empty string, so the bound title
                // never holds null.
                this.PageTitle = "";
                // The return prevents the assignment below from running for empty input.
                return;
            }

            //Set page title
            this.PageTitle = pageTitle;
        }

        /// <summary>
        /// Push message list
        /// </summary>
        public ObservableCollection<PushNotificationGroup> PushMessageGroupList
        {
            // The list lives on the context object, so the view model holds no separate copy that
            // could drift.
            get => this._context.PushMessageGroups;
            // SetProperty writes into the context field by ref and raises change notification.
            // Replacing the whole collection, as both loaders do, rebinds the view; changing it in
            // place would not go through here.
            set => this.SetProperty(ref this._context.PushMessageGroups, value);
        }

        /// <summary>
        /// Selected Push Message object
        /// </summary>
        public PushNotificationGroup SelectedPushMessageGroup
        {
            // The selection is also stored on the context. The group-read message updates
            // UnReadCount on this object only.
            get => this._context.SelectedPushMessageGroup;
            // Set when a group is opened. When it is null, the unread update below changes only
            // the app badge.
            set => this.SetProperty(ref this._context.SelectedPushMessageGroup, value);
        }

        /// <summary>
        /// Select notification command
        /// </summary>
        public DelegateCommand<PushNotificationGroup> SelectNotificationGroupClickCommand { get; }
        
        /// <summary>
        /// Select notification action
        /// </summary>
        /// <param name="selectedPushGroup"></param>
        private async void selectNotificationGroupAction(PushNotificationGroup selectedPushGroup)
        {
            SelectedPushMessageGroup = selectedPushGroup;

            //Create nav parameters with selected group
            var navParameters = new NavigationParameters()
            {
                {
                    "Notifications", selectedPushGroup
                },
            };

            //Add Breadcrumb
            LoggingManager.Current.AddActionBreadcrumb("Notification Detail List");

            //Navigate to details view and pass through selected details
            await NavigationHandler.NavigateToPageAsync(NavigationService, "NotificationDetailListPage", navParameters);
        }

        /// <summary>
        /// RefreshNotificationsClickCommand command
        /// </summary>
        public DelegateCommand RefreshNotificationsClickCommand { get; }

        /// <summary>
        /// RefreshNotificationsClickCommand action
        /// </summary>
        private async void refreshNotificationsAction()
        {
            //Set Loading state
            this.ChangeContentStatus(LoadingStatus.PullToRefresh);

            //Get the notifications
            var pushMessageResult = await this._pushNotificationRepository.GetGroupedMessages(false);

            //Quit if failed
            if (pushMessageResult.HasFailed && !pushMessageResult.HasCachedData)
            {
                //Failed to complete
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), pushMessageResult.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                //Setup loading state
                ChangeContentStatus(LoadingStatus.NoContent);

                //Quit
                return;
            }

            //See if displaying result with cached data
            if (pushMessageResult.HasFailed && pushMessageResult.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning),
                    pushMessageResult.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

            //Binding
            PushMessageGroupList = new ObservableCollection<PushNotificationGroup>(pushMessageResult.Data);
            // The same empty-list rule as the initial setup applies, but without the Id lookup, so
            // a refresh never opens a group automatically.
            if (PushMessageGroupList.Count > 0)
            {
                //Setup loading state
                ChangeContentStatus(LoadingStatus.ShowContent);
                // The return stops ShowContent from being replaced by NoContent.
                return;
            }

            //Setup loading state
            ChangeContentStatus(LoadingStatus.NoContent);
        }
        
        /// <summary>
        /// Handle Notification group updated
        /// </summary>
        private void handleNotificationGroupUpdated(NotificationDetailListViewModel obj, int unreadCount)
        {
            //Count new unread notifications
            var unreadNotifications = PushMessageGroupList.Sum(x => x.Notifications.Count(y => !y.IsRead));
            
            //Set badge count on app icon.
            this._pushNotificationService.SetAppBadgeCount(unreadNotifications);

            //check if selected group available
            if(this.SelectedPushMessageGroup == null)
                return;

            //Update selected group
            this.SelectedPushMessageGroup.UnReadCount = unreadCount;
        }
    }
}
