using Prism;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Messaging;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.AppLink;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Base.ViewModel
{
    /// <summary>
    /// Base of every screen's view model: the navigation and page dialog services, the parameters
    /// the screen was reached with, the page title and navigation bar, the loading / content /
    /// no-content state, and the creation call the page bases make on first appearance.
    /// </summary>
    public abstract class ValdaDorViewModelBase : BindableBase, IInitialize, INavigationAware, IDestructible, IActiveAware
    {
        #region Attributes

        private string _pageTitle;
        private bool _hasBackButton;
        private bool _hasNavigationBar;
        private bool _isActive;
        #endregion

        protected ValdaDorViewModelBase(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            NavigationParameters = new NavigationParameters();

            // Pages show the navigation bar with its back button unless a view model turns them off.
            _pageTitle = "";
            HasBackButton = true;
            HasNavigationBar = true;
            EnabledAppLinkHandling = true;

            // Content is shown until a view model starts loading. The flags are set directly: the
            // status hook is the derived view model's, whose members are not set yet.
            _currentStatus = LoadingStatus.ShowContent;
            setContentFlags(loading: false, content: true, noContent: false, refreshing: false, busy: false);
            SetPageTitle();
        }

        public INavigationService NavigationService { get; }

        public IPageDialogService PageDialogService { get; }

        /// <summary>
        /// The parameters of the latest navigation to this screen (or away from it, for a view model
        /// that passes them on); empty until the first navigation.
        /// </summary>
        public INavigationParameters NavigationParameters { get; set; }

        /// <summary>
        /// Identity of this view model's remote configuration subscriptions, so they can be
        /// released again.
        /// </summary>
        protected readonly Guid _RemoteConfigGuid = Guid.NewGuid();

        /// <summary>
        /// While true, a waiting app link navigation (external link, push notification or action
        /// button) is run by this screen when it is the one shown. False for screens with their own
        /// flow (start-up, updates, sign-in).
        /// </summary>
        public bool EnabledAppLinkHandling { get; set; }

        #region PageTitle
        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        /// <summary>
        /// Sets PageTitle; a blank title gives the screen's default one.
        /// </summary>
        public abstract void SetPageTitle(string pageTitle = "");
        #endregion

        #region HasBackButton
        public bool HasBackButton
        {
            get => _hasBackButton;
            set => SetProperty(ref _hasBackButton, value);
        }
        #endregion

        #region HasNavigationBar
        public bool HasNavigationBar
        {
            get => _hasNavigationBar;
            set => SetProperty(ref _hasNavigationBar, value);
        }
        #endregion

        #region View creation
        /// <summary>
        /// True once the page has told this view model that its view was created.
        /// </summary>
        public bool OnCreatedCalled { get; private set; }

        /// <summary>
        /// Called by the page bases when the page first appears; runs OnViewCreated once.
        /// </summary>
        public async Task InvokedOnViewCreatedEvent()
        {
            if (OnCreatedCalled) return;
            OnCreatedCalled = true;

            if (EnabledAppLinkHandling)
            {
                MessagingCenter.Subscribe<IAppLinkHandler>(this, MessagingMessageType.AppLinkNavigationRequestWaiting, _ =>
                {
                    if (PageUtilities.GetCurrentPage(Application.Current?.MainPage)?.BindingContext == this)
                        HandleAppLinkNavigation();
                });
            }

            try
            {
                await OnViewCreated();
            }
            catch (Exception e)
            {
                LogException(e, $"{GetType().Name} - OnViewCreated");
            }
        }

        /// <summary>
        /// The screen's set-up, run once its view has been created.
        /// </summary>
        protected virtual Task OnViewCreated()
        {
            return Task.CompletedTask;
        }
        #endregion

        #region Active tab
        /// <summary>
        /// Run each time the tab holding this view model becomes the selected one.
        /// </summary>
        protected Action IsActiveAction { get; set; }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (!SetProperty(ref _isActive, value)) return;
                if (value) IsActiveAction?.Invoke();
            }
        }
        #endregion

        #region Content Status
        private LoadingStatus _currentStatus;
        public LoadingStatus CurrentStatus
        {
            get => _currentStatus;
            private set => SetProperty(ref _currentStatus, value);
        }

        #region IsNoContentVisible
        private bool _isNoContentVisible;
        public bool IsNoContentVisible
        {
            get => _isNoContentVisible;
            set => SetProperty(ref _isNoContentVisible, value);
        }
        #endregion

        #region IsContentVisible
        private bool _isContentVisible;
        public bool IsContentVisible
        {
            get => _isContentVisible;
            set => SetProperty(ref _isContentVisible, value);
        }
        #endregion

        #region IsRefreshing
        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }
        #endregion

        #region IsLoadingVisible
        private bool _isLoadingVisible;
        public bool IsLoadingVisible
        {
            get => _isLoadingVisible;
            set => SetProperty(ref _isLoadingVisible, value);
        }
        #endregion

        #region IsBusy
        private bool _isBusy;
        /// <summary>
        /// True while any load runs, shown or silent.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }
        #endregion

        /// <summary>
        /// Change the status of the content that is displayed in the screen: every status sets all
        /// the visibility flags, so nothing from the previous status lingers.
        /// </summary>
        /// <param name="status">Content Status; null changes nothing</param>
        public void ChangeContentStatus(LoadingStatus? status = LoadingStatus.ShowContent)
        {
            if (!status.HasValue) return;

            CurrentStatus = status.Value;
            switch (status.Value)
            {
                case LoadingStatus.Loading:
                case LoadingStatus.Started:
                    setContentFlags(loading: true, content: false, noContent: false, refreshing: false, busy: true);
                    break;
                case LoadingStatus.NoContent:
                    setContentFlags(loading: false, content: false, noContent: true, refreshing: false, busy: false);
                    break;
                case LoadingStatus.PullToRefresh:
                    // The content stays visible under the refresh indicator.
                    setContentFlags(loading: false, content: true, noContent: false, refreshing: true, busy: true);
                    break;
                case LoadingStatus.SilentLoading:
                    setContentFlags(loading: false, content: true, noContent: false, refreshing: false, busy: true);
                    break;
                default:
                    // ShowContent, EmptySearch and Completed show the content (an empty search shows
                    // its empty list), not the no-content area.
                    setContentFlags(loading: false, content: true, noContent: false, refreshing: false, busy: false);
                    break;
            }

            OnLoadingStatusChange();
        }

        private void setContentFlags(bool loading, bool content, bool noContent, bool refreshing, bool busy)
        {
            IsLoadingVisible = loading;
            IsContentVisible = content;
            IsNoContentVisible = noContent;
            IsRefreshing = refreshing;
            IsBusy = busy;
        }

        /// <summary>
        /// Called after every ChangeContentStatus, once the flags are set.
        /// </summary>
        protected virtual void OnLoadingStatusChange()
        {
        }
        #endregion

        #region Helpers
        public bool IsDeviceOnline()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// When the result failed because the user's authorisation was refused, sends the user to
        /// login and returns true; otherwise returns false and does nothing.
        /// </summary>
        public async Task<bool> UnauthorizedUserNavigation(ResultBase result)
        {
            if (result == null || !result.HasFailed || result.FailureType != FailureType.OAuthAuthorizationException)
                return false;

            await NavigationService.NavigateToLogin();
            return true;
        }

        /// <summary>
        /// Runs the next waiting app link navigation, if any: selects its tab, then shows its dialog,
        /// or opens its page from the screen shown in that tab.
        /// </summary>
        protected async void HandleAppLinkNavigation()
        {
            var navigation = AppLinkManager.Current?.GetNextNavigation();
            if (navigation == null) return;

            try
            {
                var details = navigation.Details;
                if (!string.IsNullOrEmpty(details.TabToSelect))
                    await NavigationService.SelectRootTabAsync(details.TabToSelect);

                if (string.IsNullOrEmpty(details.NavigationPath)) return;

                if (details.IsDialog)
                {
                    var dialogService = (IDialogService)PrismApplicationBase.Current.Container.Resolve(typeof(IDialogService));
                    await dialogService.ShowDialogAsync(details.NavigationPath, navigation.DialogParameters);
                    return;
                }

                var shownViewModel = PageUtilities.GetCurrentPage(Application.Current?.MainPage)?.BindingContext as ValdaDorViewModelBase;
                await (shownViewModel?.NavigationService ?? NavigationService).NavigateToPageAsync(details.NavigationPath, navigation.NavigationParameters);
            }
            catch (Exception e)
            {
                LogException(e, nameof(HandleAppLinkNavigation));
            }
        }

        public void LogAnalyticsEvent(string eventName)
        {
            LoggingManager.Current.AddActionBreadcrumb(eventName);
        }

        public void LogException(Exception exception, string source = "")
        {
            var tags = new List<string> { GetType().Name };
            if (!string.IsNullOrEmpty(source)) tags.Add(source);
            LoggingManager.Current.SendError(exception, tags);
        }
        #endregion

        #region Navigation
        /// <summary>
        /// Receives the parameters the page was opened with before it is shown, so OnViewCreated
        /// can read them.
        /// </summary>
        public virtual void Initialize(INavigationParameters parameters)
        {
            NavigationParameters = parameters ?? new NavigationParameters();
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            NavigationParameters = parameters ?? new NavigationParameters();
        }

        public virtual void Destroy()
        {
            MessagingCenter.Unsubscribe<IAppLinkHandler>(this, MessagingMessageType.AppLinkNavigationRequestWaiting);
        }
        #endregion
    }
}
