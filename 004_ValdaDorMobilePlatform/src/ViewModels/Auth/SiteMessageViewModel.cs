/*
 * Walks the user through a queue of site messages one at a time. On view creation it takes the
 * message list from the navigation parameters, goes back when that list is empty, strips the list
 * from the parameters and shows the first message, whose title becomes the page title. Each
 * response is recorded through the repository. The answered message is then dropped and the next
 * one shown, and after the last one the main app page is set as root and receives the remaining
 * parameters. The current message and the list are stored in a SiteMessageContext, not in fields
 * of this class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Auth;
using ValdaDor.Mobile.Platform.Models.DataModels.SiteMessages;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.ViewModels.Auth
{
    public class SiteMessageViewModel : ValdaDorViewModelBase
    {
        private readonly ISiteMessageRepository _siteMessageRepository;
        private readonly SiteMessageContext _context;

        #region Bindable Fields
        private bool _isReadLaterButtonVisible;
        #endregion

        public SiteMessageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            ISiteMessageRepository siteMessageRepository
        ) : base(navigationService, pageDialogService)
        {
            // This is set before anything else so that this page opts out of the base class's app
            // link handling.
            EnabledAppLinkHandling = false;
            _siteMessageRepository = siteMessageRepository;
            _context = new SiteMessageContext();
            MessageResponseClickCommand = new DelegateCommand<string>(messageResponseAction);
            setupDefaultContext();
        }

        #region Base function overrides
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }
        #endregion

        #region View Setup
        private void setupDefaultContext()
        {
        }

        private async Task viewSetup()
        {
            List<SiteMessage> messageList;
            SetPageTitle();
            ChangeContentStatus(LoadingStatus.Loading);
            // The list is taken only when the key is present and its value really is a
            // List<SiteMessage>; otherwise MessageList keeps whatever the context already holds.
            if (NavigationParameters.ContainsKey("MessageList") &&
                NavigationParameters["MessageList"] is List<SiteMessage> messages)
            {
                messageList = messages;
                if (!messageList.Any())
                {
                    LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - No Messages Found");
                    await NavigationService.GoBackAsync();
                    return;
                }

                MessageList = new ObservableCollection<SiteMessage>(messageList);
            }
            // MessageList is removed from the parameters so that, once the last message is
            // answered, the parameters passed on to AppMainPage no longer carry it.
            var tempParameters = new NavigationParameters();
            foreach (var pair in NavigationParameters)
            {
                if (pair.Key != "MessageList")
                    tempParameters.Add(pair.Key, pair.Value);
            }

            NavigationParameters = tempParameters;

            // For example, with three messages the first one is shown along with ShowContent; with
            // none, NoContent is shown.
            if (MessageList.Any())
            {
                selectNextMessage();
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
                ChangeContentStatus(LoadingStatus.NoContent);
        }
        #endregion

        #region Base override functions
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Messages"; // This should never happen, but just in case.
            }
            else
                PageTitle = pageTitle;
        }
        #endregion

        #region Bindings

        #region From Context Model
        public SiteMessage CurrentSiteMessage
        {
            get => _context.CurrentSiteMessage;
            // The backing storage is a field of the context object, passed by ref so that
            // SetProperty can update it and raise the change notification.
            private set => SetProperty(ref _context.CurrentSiteMessage, value);
        }

        private ObservableCollection<SiteMessage> MessageList
        {
            get => _context.MessageList;
            set => SetProperty(ref _context.MessageList, value);
        }
        #endregion

        #region From this class
        /// <summary>
        /// True only when the current message has a read-later label; it is set by
        /// selectNextMessage.
        /// </summary>
        public bool IsReadLaterButtonVisible
        {
            get => _isReadLaterButtonVisible;
            set => SetProperty(ref _isReadLaterButtonVisible, value);
        }
        #endregion

        #endregion

        #region Command Properties
        public DelegateCommand<string> MessageResponseClickCommand { get; }

        /// <summary>
        /// action is the button's command parameter: only the exact string Accept passes true as
        /// the second argument to MarkMessageAsRead, and any other value passes false.
        /// </summary>
        private async void messageResponseAction(string action)
        {
            ChangeContentStatus(LoadingStatus.Loading);
            if (CurrentSiteMessage != null)
            {
                var isReadResult = await _siteMessageRepository.MarkMessageAsRead(CurrentSiteMessage.Id, action == "Accept");
                // A failed repository call shows no alert, and the flow still moves on to the next
                // message.
                if (isReadResult.IsSuccess)
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Label_ThankYou), LocalizationHelper.Localize(LocalizationKey.Message_ResponseRecorded), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            }
            LogAnalyticsEvent("Auth-SiteMessages-Update");

            // For example, with 3 messages the current one is removed, leaving 2, and the new
            // first one is shown. With 1 left the list is unchanged and AppMainPage becomes the
            // root instead.
            if (MessageList.Count > 1)
            {
                if (CurrentSiteMessage != null) MessageList.Remove(CurrentSiteMessage);
                selectNextMessage();
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                ChangeContentStatus(LoadingStatus.ShowContent);
                LoggingManager.Current.AddActionBreadcrumb("App Menu - Home Navigation");
                await NavigationHandler.SetPageAsRootAsync(NavigationService, "AppMainPage", NavigationParameters, false, true);
            }
        }
        #endregion

        #region Helper Functions
        private void selectNextMessage()
        {
            // Takes the head of the list. The answered message was the head and has just been
            // removed, so this steps through the queue in order. First throws on an empty list, so
            // callers check the count first.
            CurrentSiteMessage = MessageList.First();
            SetPageTitle(CurrentSiteMessage.Title);
            IsReadLaterButtonVisible = !string.IsNullOrEmpty(CurrentSiteMessage.ReadLaterLabel);
        }
        #endregion
    }
}
