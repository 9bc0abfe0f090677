/*
 * Hosts a web view for single sign-on login and logout pages. viewSetup takes the URL, an optional
 * title and a logout flag from the navigation parameters. webNavigatingAction runs on each
 * navigation the web view starts. In logout mode the first event waits, logs out through the
 * repository and moves to login, and any later events are ignored. Otherwise the URL's query
 * string is checked for Status: SUCCESS returns Token and Logoff to the previous page as "Token"
 * and "LogoutURL". Any other status, or an exception, shows an error and goes to login. The
 * loading indicator comes on when a navigation starts and the content shows when it finishes.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.General
{
    public class WebViewManagerViewModel : ValdaDorViewModelBase
    {
        private readonly IAuthRepository _authRepository;
        private string _webUrl;
        private bool _isSsoLogout;
        /// <summary>
        /// Set once the first logout navigation is handled, and never reset on this instance.
        /// </summary>
        private bool _ssoLogoutStarted;

        public WebViewManagerViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IAuthRepository authRepository) : base(navigationService, pageDialogService)
        {
            _authRepository = authRepository;
            WebNavigatingCommand = new DelegateCommand<WebNavigatingEventArgs>(webNavigatingAction);
            WebNavigatedCommand = new DelegateCommand<WebNavigatedEventArgs>(webNavigatedAction);
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private Task viewSetup()
        {
            // Starts with NoContent, and the first completed web navigation switches to
            // ShowContent.
            ChangeContentStatus(LoadingStatus.NoContent);

            // Missing or wrongly typed parameters leave WebUrl null, the title untouched and
            // logout mode off.
            if (NavigationParameters.ContainsKey("WebUrl") && NavigationParameters["WebUrl"] is string url)
                WebUrl = url;

            if (NavigationParameters.ContainsKey("WebViewTitle") && NavigationParameters["WebViewTitle"] is string webViewTitle)
                SetPageTitle(webViewTitle);

            if (NavigationParameters.ContainsKey("IsLogout") && NavigationParameters["IsLogout"] is bool isLogout)
                IsSsoLogout = isLogout;

            // Nothing here is awaited, so a completed task is returned.
            return Task.CompletedTask;
        }

        public override void SetPageTitle(string pageTitle = "")
        {
            //IF THE NEW TITLE IS BLANK, SET DEFAULT PAGE TITLE
            if (string.IsNullOrEmpty(pageTitle))
            {
                // With no title supplied, the page title is blank.
                PageTitle = "";
            }
            else
            {
                //SET THE NEW PAGE TITLE
                PageTitle = pageTitle;
            }
        }

        public string WebUrl
        {
            get => _webUrl;
            set => SetProperty(ref _webUrl, value);
        }

        private bool IsSsoLogout
        {
            get => _isSsoLogout;
            set => SetProperty(ref _isSsoLogout, value);
        }

        public DelegateCommand<WebNavigatingEventArgs> WebNavigatingCommand { get;  }

        public DelegateCommand<WebNavigatedEventArgs> WebNavigatedCommand { get; }

        private async void webNavigatingAction(WebNavigatingEventArgs navEventArgs)
        {
            try
            {
                if (IsSsoLogout)
                {
                    // The flag is set before the first await, so navigations that arrive during
                    // the two-second wait return here.
                    if (_ssoLogoutStarted)
                        return;
                    _ssoLogoutStarted = true;
                    await Task.Delay(2000);
                    await _authRepository.Logout(true);
                    LoggingManager.Current.AddActionBreadcrumb("Login");
                    await NavigationHandler.NavigateToLogin(NavigationService);
                    return;
                }

                // A null URL fails TryCreate and is ignored. A relative URL gets past this check,
                // but Uri.Query throws for it, which lands in the catch block.
                if (!Uri.TryCreate(navEventArgs?.Url, UriKind.RelativeOrAbsolute, out var webUrl))
                    return;

                var parameters = parseAndGetQuery(webUrl);

                // Pages with no Status parameter pass through untouched, so intermediate login
                // pages load normally.
                if (parameters.ContainsKey("Status"))
                {
                    var status = parameters.Get("Status");

                    // Comparing after ToUpper matches "Success" and "success" as well.
                    if (status.ToUpper().Equals("SUCCESS"))
                    {
                        // NameValueCollection.Get returns null for an absent key, so a missing
                        // Token or Logoff is passed back as null.
                        var token = parameters.Get("Token");
                        var logoutUrl = parameters.Get("Logoff");
                        var np = new NavigationParameters
                        {
                            { "Token", token},
                            { "LogoutURL", logoutUrl}
                        };

                        LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Success Status");
                        await NavigationService.GoBackAsync(np);

                        return;
                    }
                    // Any status other than SUCCESS counts as an authentication failure.
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), LocalizationHelper.Localize(LocalizationKey.SsoFailedToAuthenticate), LocalizationHelper.Localize(LocalizationKey.Close));
                    LoggingManager.Current.AddActionBreadcrumb("Login");
                    await NavigationHandler.NavigateToLogin(NavigationService);
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), LocalizationHelper.Localize(LocalizationKey.SsoFailedToAuthenticate), LocalizationHelper.Localize(LocalizationKey.Close));
                LoggingManager.Current.AddActionBreadcrumb("Login");
                await NavigationHandler.NavigateToLogin(NavigationService);
            }
            finally
            {
                 // Runs on every path, including after navigating away. For a null URL the
                 // comparison is null and the check fails. "about:blank" also skips the loading
                 // state.
                 if (navEventArgs?.Url?.Equals("about:blank") == false && CurrentStatus != LoadingStatus.Loading)
                    ChangeContentStatus(LoadingStatus.Loading);
            }
        }

        private void webNavigatedAction(WebNavigatedEventArgs navEventArgs)
        {
            // Any completed navigation shows the content, whatever its result.
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        private NameValueCollection parseAndGetQuery(Uri url)
        {
            var query = url.Query;
            // ParseQueryString drops the leading '?' and URL-decodes keys and values. An empty
            // query gives an empty collection.
            var collection = System.Web.HttpUtility.ParseQueryString(query);

            return collection;
        }
    }
}
