/*
 * Shows the notifications of one category group passed in by navigation, opens a tapped
 * notification's deep link, reloads the group from the repository, and marks notifications as
 * read. A single InboxContext holds the selected group and its list; every method reads and writes
 * the group and list through the properties backed by it. Marking read uses LastVisibleIndex,
 * which must be set before the mark command runs, and it broadcasts the remaining unread count
 * once the repository accepts the change.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Notifications;
using ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications;
using ValdaDor.Mobile.Platform.Services.AppLink;
using ValdaDor.Mobile.Platform.Services.Localization;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Notifications
{
    public class NotificationDetailListViewModel : ValdaDorViewModelBase
    {
        /// <summary>
        /// Supplies both the grouped reload and the mark-as-read call.
        /// </summary>
        private readonly IPushNotificationRepository _pushNotificationRepository;
        /// <summary>
        /// Backing store for the group and list properties; they pass its fields by ref so
        /// SetProperty writes straight into the context.
        /// </summary>
        private readonly InboxContext _context;
        /// <summary>
        /// Inclusive upper index used when marking notifications read.
        /// </summary>
        private int _lastVisibleIndex;

        #region Properties

        public int LastVisibleIndex
        {
            get => _lastVisibleIndex;
            set => SetProperty(ref _lastVisibleIndex, value);
        }

        public ObservableCollection<PushNotification> PushMessageList
        {
            get => _context.PushMessageList;
            set => SetProperty(ref _context.PushMessageList, value);
        }

        private PushNotificationGroup SelectedPushMessageGroup
        {
            get => _context.SelectedPushMessageGroup;
            set => SetProperty(ref _context.SelectedPushMessageGroup, value);
        }

        #endregion Properties

        #region Commands

        public DelegateCommand<PushNotification> SelectedMessageClickCommand { get; }

        public DelegateCommand MarkMessagesAsReadClickCommand { get; }

        public DelegateCommand RefreshNotificationsGroupClickCommand { get; }

        #endregion Commands

        public NotificationDetailListViewModel(INavigationService navigationService, IPageDialogService pageDialogService,
            IPushNotificationRepository pushNotificationRepository, ITripItineraryRepository tripItineraryRepository)
            : base(navigationService, pageDialogService)
        {
            _pushNotificationRepository = pushNotificationRepository;

            _context = new InboxContext();

            SelectedMessageClickCommand = new DelegateCommand<PushNotification>(selectedMessageAction);
            RefreshNotificationsGroupClickCommand = new DelegateCommand(refreshNotificationsGroupAction);
            MarkMessagesAsReadClickCommand = new DelegateCommand(markMessagesAsReadAction);

            setupDefaultContext();
        }

        #region View Life Cycle

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        #endregion View Life Cycle

        #region Data

        /// <summary>
        /// Builds the initial context for the view model
        /// </summary>
        /// <returns></returns>
        private void setupDefaultContext()
        {
        }


        /// <summary>
        /// Sets up the view. Uses Navigation parameters to determine its setup status
        /// </summary>
        /// <returns></returns>
        private Task viewSetup()
        {
            // Runs synchronously with no await, so the view leaves Loading within this same call.
            ChangeContentStatus(LoadingStatus.Loading);

            // Without a PushNotificationGroup under "Notifications", the list and title stay unset
            // and the status ends as NoContent.
            if (NavigationParameters.ContainsKey("Notifications") &&
                NavigationParameters["Notifications"] is PushNotificationGroup notificationGroup)
            {
                SelectedPushMessageGroup = notificationGroup;

                PushMessageList = notificationGroup.Notifications;

                SetPageTitle(notificationGroup.Category.Name);
            }

            // A group whose Count is 0, or no group at all, both give NoContent.
            ChangeContentStatus(SelectedPushMessageGroup?.Count > 0 ? LoadingStatus.ShowContent : LoadingStatus.NoContent);

            // Hands back an already completed task so the async OnViewCreated can await it.
            return Task.FromResult(0);
        }

        #endregion

        #region Page

        public override void SetPageTitle(string pageTitle = "")
        {
            // Null and empty titles both become an empty string.
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "";
            }
            else
                PageTitle = pageTitle;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Command Action - Selected Message
        /// </summary>
        /// <param name="selectedPushMessage"></param>
        private async void selectedMessageAction(PushNotification selectedPushMessage)
        {
            // When the argument is null this only toggles Loading and then ShowContent.
            ChangeContentStatus(LoadingStatus.Loading);

            if (selectedPushMessage != null)
            {
                await navigateToNotificationItem(selectedPushMessage);
            }

            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        private async void refreshNotificationsGroupAction()
        {
            ChangeContentStatus(LoadingStatus.Loading);

            // The result can fail yet still carry cached data; the two checks below separate those
            // cases.
            var pushMessageResult = await _pushNotificationRepository.GetGroupedMessages(false);

            // Failing with no cache ends here with NoContent and leaves the list and group
            // unchanged.
            if (pushMessageResult.HasFailed && !pushMessageResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    pushMessageResult.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // With a cache, the user is informed and the cached groups are used as if fresh.
            if (pushMessageResult.HasFailed && pushMessageResult.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information),
                    pushMessageResult.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // The refresh keeps the returned group of the same category as the opened group,
            // and the list shows that group's notifications.
            var openedCategoryType = SelectedPushMessageGroup?.Category?.Type;
            // With no matching group this becomes null; the old list stays bound but the status
            // goes to NoContent.
            SelectedPushMessageGroup = pushMessageResult.Data?.FirstOrDefault(g => g.Category?.Type == openedCategoryType);

            if (SelectedPushMessageGroup != null)
            {
                PushMessageList = SelectedPushMessageGroup.Notifications;
            }

            if (SelectedPushMessageGroup != null && SelectedPushMessageGroup.Notifications.Count > 0)
            {
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                ChangeContentStatus(LoadingStatus.NoContent);
            }
        }

        private async void markMessagesAsReadAction()
        {
            // An empty list also returns here, since All is true for no items.
            if (PushMessageList.All(x=>x.IsRead)) return;

            if (SelectedPushMessageGroup == null)
            {
                return;
            }

            // The earlier All check means an unread item exists, so this is never null in
            // practice.
            var firstUnread = PushMessageList.FirstOrDefault(x => !x.IsRead);
            var startIndex = 0;

            if (firstUnread != null)
            {
                startIndex = PushMessageList.IndexOf(firstUnread);
            }

            // Takes items from the first unread through LastVisibleIndex inclusive; first unread
            // at 2 and LastVisibleIndex 5 gives Take(4), items 2 to 5.
            var notifications = PushMessageList
                .Skip(startIndex)
                .Take((LastVisibleIndex + 1) - startIndex)
                .ToList();

            // Happens when LastVisibleIndex is below the first unread index, since Take with zero
            // or a negative count yields nothing.
            if (notifications.Count == 0)
            {
                return;
            }

            foreach (var push in notifications)
            {
                // Flags change locally before the repository call and are not reset if that call
                // fails.
                push.IsRead = true;
            }

            // Sends the whole group, not just the slice marked above.
            var result = await _pushNotificationRepository.MarkMessageAsRead(SelectedPushMessageGroup);

            if (result.HasFailed)
            {
                return;
            }

            // Broadcasts how many remain unread, e.g. 10 items with items 2 to 5 just marked and 0
            // to 1 already read leaves 4.
            MessagingCenter.Send(this, "Notification_GroupReadUpdate", PushMessageList.Count(x => !x.IsRead));
        }

        #endregion

        public PushNotification GetItemFroIndex(int index)
        {
            // With 3 items only 0 to 2 are valid; -1 or 3 return null.
            if (index < 0 || index > PushMessageList.Count - 1)
            {
                return null;
            }

            return PushMessageList[index];
        }

        #region Private

        private async System.Threading.Tasks.Task navigateToNotificationItem(PushNotification message)
        {
            try
            {
                // Any exception thrown while handling the link is caught below, so the command's
                // async void caller never sees it.
                AppLinkManager.Current.HandlePushNotificationLink(message.AppLink, message.Payload);
            }
            catch (Exception e)
            {
                LogException(e, "navigateToNotificationItem");
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    LocalizationHelper.Localize(LocalizationKey.NotificationDeepLinkFailed),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                // The caller sets ShowContent again after this returns.
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
        }

        #endregion
    }
}
