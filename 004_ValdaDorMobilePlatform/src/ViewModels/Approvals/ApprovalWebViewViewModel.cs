/*
 * Shows one approval inside a web view and reacts to what that page does. On view creation it
 * reads the navigation parameters and builds the page address from a supplied URL or, failing
 * that, from the approval GUID and the logged-in user's GUID; with neither, it alerts and
 * navigates back. The web navigation commands switch the loading indicator on and off, and turn
 * one special in-page link into a back navigation that reports the approval as done. Notifications
 * from the page are moved to the main thread, where an attachment request is downloaded and then
 * opened through the file manager.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Web;
using ValdaDor.Mobile.Platform.Models.DataModels.Web.Interfaces;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using TLocalization = ValdaDor.Mobile.Platform.Services.Localization.LocalizationHelper;
using TAppSettingsManager = ValdaDor.Mobile.Platform.Services.AppSettings.AppSettingsManager;

namespace ValdaDor.Mobile.Platform.ViewModels.Approvals
{
    public class ApprovalWebViewViewModel : ValdaDorViewModelBase
    {
        /// <summary>
        /// The auth repository supplies the user GUID for GUID-based addresses, the attachment
        /// repository downloads documents, and the file manager opens the saved copy.
        /// </summary>
        private readonly IAuthRepository _authRepository;
        private readonly IAttachmentRepository _attachmentRepository;
        private readonly IFileManager _fileManager;
        
        public ApprovalWebViewViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IAuthRepository authRepository,
            IAttachmentRepository attachmentRepository,
            IFileManager fileManager
        ) : base(navigationService, pageDialogService)
        { 
            _authRepository = authRepository;
            _attachmentRepository = attachmentRepository;
            _fileManager = fileManager;

            // The commands are created in the constructor, so they exist as soon as the view model
            // is built and can be bound.
            WebNavigatingCommand = new DelegateCommand<WebNavigatingEventArgs>(webNavigatingAction);
            WebNavigatedCommand = new DelegateCommand<WebNavigatedEventArgs>(webNavigatedAction);

            HandleWebNotificationCommand = new DelegateCommand<IWebNotifyAction>(handleWebNotificationAction);
        }

        #region Base function overrides
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }
        #endregion

        #region View Setup
        private async Task viewSetup()
        {
            // Content is shown from the start; webNavigatingAction switches to Loading once the
            // page actually begins to load.
            ChangeContentStatus(LoadingStatus.ShowContent);
            var tempUrl = string.Empty;
            // Each parameter is optional. A missing key leaves tempUrl empty or ApprovalGuid at
            // Guid.Empty, and the checks below rely on those values.
            if (NavigationParameters.TryGetValue("ApprovalUrl", out string webUrl)) tempUrl = webUrl;
            if (NavigationParameters.TryGetValue("ApprovalGuid", out Guid approvalGuid)) ApprovalGuid = approvalGuid;
            if (NavigationParameters.TryGetValue("WebViewTitle", out string pageTitle))
                SetPageTitle(pageTitle);
            else
                SetPageTitle();

            // Tell the user if there's neither an approval URL nor an Approval GUID
            if (string.IsNullOrEmpty(tempUrl) && ApprovalGuid == Guid.Empty)
            {
                await PageDialogService.DisplayAlertAsync(TLocalization.Localize(LocalizationKey.Error),
                    TLocalization.Localize(LocalizationKey.Message_InvalidApprovalUrl), TLocalization.Localize(LocalizationKey.System_Ok));
                await NavigationService.GoBackAsync();
                return;
            }

            // If there's a URL, use it
            if (!string.IsNullOrEmpty(tempUrl))
            {
                // A supplied URL takes priority over any GUID. The flag is joined with '&', so the
                // URL is expected to carry a query string already; for example page?id=7 becomes
                // page?id=7&isMobileApp=true.
                WebUrl = $"{tempUrl}&isMobileApp=true";
                return;
            }
            
            if (!ApprovalGuid.Equals(Guid.Empty))
            {
                // Only the GUID path needs the user, because the user GUID is part of the built
                // address. A failed lookup sends the user to login instead of loading a page.
                var loginResult = await _authRepository.GetLoggedInUser();
                if (loginResult.HasFailed)
                {
                    await PageDialogService.DisplayAlertAsync(TLocalization.Localize(LocalizationKey.Error),
                        TLocalization.Localize(LocalizationKey.Message_UserNotLoggedIn), TLocalization.Localize(LocalizationKey.System_Ok));
                    await NavigationHandler.NavigateToLogin(NavigationService, null);
                    return;
                }
                LogAnalyticsEvent("Approval-ViewApprovalDetails-Request");
                // The address is the WebServer setting with Approval/Approval.aspx appended
                // directly, so that setting must end with a slash. The user GUID and the approval
                // GUID are passed as query values.
                WebUrl = $"{TAppSettingsManager.Settings["AppSettings:Services:WebServer"]}Approval/Approval.aspx?userGuid={loginResult.CurrentLoggedInUser?.User.UserGuid}&flowGuid={ApprovalGuid}";
                return;
            }
            await PageDialogService.DisplayAlertAsync(TLocalization.Localize(LocalizationKey.Error),
                TLocalization.Localize(LocalizationKey.Message_InvalidApprovalUrl), TLocalization.Localize(LocalizationKey.System_Ok));
            await NavigationService.GoBackAsync();
        }
        #endregion

        #region Base override functions
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Approval"; // This should never happen, but just in case.
            }
            else
                PageTitle = pageTitle;
        }
        #endregion

        #region Bindings
        private string _webUrl;
        public string WebUrl
        {
            get => _webUrl;
            set => SetProperty(ref _webUrl, value);
        }

        private Guid _approvalGuid;
        /// <summary>
        /// Private: it is set only from the navigation parameters and read only while the address
        /// is built.
        /// </summary>
        private Guid ApprovalGuid
        {
            get => _approvalGuid;
            set => SetProperty(ref _approvalGuid, value);
        }

        private bool _isSuperUser;
        /// <summary>
        /// Its current value is sent back as IsSuperUser when the page returns to the approval
        /// list.
        /// </summary>
        public bool IsSuperUser
        {
            get => _isSuperUser;
            set => SetProperty(ref _isSuperUser, value);
        }

        private string _tripReference;
        public string TripReference
        {
            get => _tripReference;
            set => SetProperty(ref _tripReference, value);
        }
        #endregion

        #region Command Properties
        public DelegateCommand<WebNavigatingEventArgs> WebNavigatingCommand { get; }
        public DelegateCommand<WebNavigatedEventArgs> WebNavigatedCommand { get; }

        /// <summary>
        /// Runs as async void from a command, so every error is caught inside rather than left to
        /// escape to the caller.
        /// </summary>
        private async void webNavigatingAction(WebNavigatingEventArgs navEventArgs)
        {
            if(navEventArgs == null) return;
            try
            {
                // Go back to the approval list when the web page asks for it
                if (navEventArgs.NavigationEvent.Equals(WebNavigationEvent.NewPage) &&
                    !string.IsNullOrEmpty(navEventArgs.Url) && string.Equals("valdador://ApprovalList", navEventArgs.Url))
                {
                    // Approved tells the previous page that the flow finished, and IsSuperUser
                    // carries this view model's value back with it.
                    var np = new NavigationParameters { { "Approved", true }, { "IsSuperUser", _isSuperUser } };
                    await NavigationService.GoBackAsync(np);
                }
            }
            catch (Exception e)
            {  
                LogException(e, "Approval web view OnNavigating");
                await PageDialogService.DisplayAlertAsync(TLocalization.Localize(LocalizationKey.Error),
                    TLocalization.Localize(LocalizationKey.UnableToOpenApproval), TLocalization.Localize(LocalizationKey.System_Ok));
            }
            finally
            {
                // The loading state is skipped for about:blank, so a blank load does not leave the
                // spinner showing. A null Url is skipped in the same way.
                if (navEventArgs.Url != null && !navEventArgs.Url.Equals("about:blank"))
                {
                    // This step is skipped when the status is already Loading, so navigations that
                    // follow one another do not switch the status again.
                    if (CurrentStatus != LoadingStatus.Loading)
                        ChangeContentStatus(LoadingStatus.Loading);
                }
            }
        }

        private void webNavigatedAction(WebNavigatedEventArgs navEventArgs)
        {
            // For the moment, nothing really happens here.
            if(navEventArgs != null)
                Debug.WriteLine($"APW - WebNavigated: [{navEventArgs.NavigationEvent }] {navEventArgs.Url}");
            else
                Debug.WriteLine($"APW - webNavigatedAction got a null event");
            // Runs after every finished navigation, even with null arguments, so each Loading set
            // in webNavigatingAction is cleared here.
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        public DelegateCommand<IWebNotifyAction> HandleWebNotificationCommand { get; }

        private void handleWebNotificationAction(IWebNotifyAction action)
        {
            // The work is moved to the main thread because it changes bound status and shows
            // dialogs.
            Device.BeginInvokeOnMainThread(async () =>
            {
                switch (action)
                {
                    // Only attachment downloads are handled; any other notification type matches
                    // no case and is ignored.
                    case DownloadAttachmentWebNotify attNotify:
                        await downloadAndOpenApprovalDocument(attNotify);
                        break;
                }
            });
        }
        #endregion

        /// <summary>
        /// Shows Loading while the attachment is fetched and saved, then opens the local copy.
        /// Every way out, whether a failed download, a file that does not open or an exception,
        /// returns the status to ShowContent.
        /// </summary>
        private async Task downloadAndOpenApprovalDocument(DownloadAttachmentWebNotify notify)
        {
            ChangeContentStatus(LoadingStatus.Loading);
            var result =
                    await _attachmentRepository.DownloadAndSaveAttachmentLocally(notify.AttachmentGuid, 0, AttachmentType.GeneralAttachment, true);
            if (result.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(TLocalization.Localize(LocalizationKey.Error),
                    TLocalization.Localize(LocalizationKey.UnableToOpenDocument), TLocalization.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            try
            {
                // When no data comes back, opening is not attempted and is treated as a failure,
                // so the same error alert is shown.
                var didOpen = result.Data != null && _fileManager.OpenFile(result.Data.LocalPath);
                if (!didOpen)
                    await PageDialogService.DisplayAlertAsync(TLocalization.Localize(LocalizationKey.Error),
                        TLocalization.Localize(LocalizationKey.UnableToOpenDocument), TLocalization.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            catch (Exception e)
            {
                LogException(e,"Open Approval document");
                await PageDialogService.DisplayAlertAsync(TLocalization.Localize(LocalizationKey.Error),
                    TLocalization.Localize(LocalizationKey.UnableToOpenDocument), TLocalization.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
        }
    }
}
