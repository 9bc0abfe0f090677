/*
 * Extension methods on Prism's INavigationService that run a navigation and send any failure's
 * exception to LoggingManager.Current as a navigation error. Methods that build a URI go through
 * performNavigation; the others call the matching Prism method and check the result themselves.
 * Back navigation is written as relative "../" segments: createGoBackPath turns a count into that
 * prefix, and createGoBackToPagePath derives the count from the current path and a page name. A
 * failed navigation does not throw to the caller; the task completes normally once the error is
 * logged.
 */
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Services.Logging;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;

namespace ValdaDor.Mobile.Platform.Services.Navigation
{
    public static class NavigationHandler
    {
        /// <summary>
        /// Counts the pages above the first occurrence of pageToGoBackTo. For
        /// "/NavigationPage/A/B/C" and "A": paths = [NavigationPage, A, B, C], 4 - 1 - 1 = 2,
        /// giving "../../". If the target is the last page the count is 0 and "/" is returned; if
        /// the name is absent, IndexOf gives -1, so the count equals paths.Count.
        /// </summary>
        private static string createGoBackToPagePath(string currentPath, string pageToGoBackTo)
        {
            var paths = currentPath.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            var goBackPath = paths.Count - 1 - paths.IndexOf(pageToGoBackTo);
            if (goBackPath > 0)
            {
                return createGoBackPath(goBackPath);
            }

            return "/";
        }

        private static string createGoBackPath(int pageToGoBackTo)
        {
            // Preallocates the exact length and inserts "../" pageToGoBackTo times: 3 gives
            // "../../../" and 0 gives an empty string, while a negative count makes the
            // StringBuilder constructor throw.
            return new StringBuilder("../".Length * pageToGoBackTo).Insert(0, "../", pageToGoBackTo)
                .ToString();
        }

        private static async Task performNavigation(INavigationService navigationService, string path,
            INavigationParameters parameters = null, bool useModalNavigation = false, bool isAnimated = true)
        {
            INavigationResult navResult =
                await navigationService.NavigateAsync(path, parameters, useModalNavigation, isAnimated);
            // Failure arrives as a result with Exception set; it is logged and not rethrown, so
            // callers see the same completed task either way.
            if (navResult.Success)
            {
                return;
            }

            LoggingManager.Current.SendNavigationError(navResult.Exception);
        }
        
        public static async Task SelectRootTabAsync(this INavigationService navigationService, string tab,
            INavigationParameters parameters = null)
        {
            INavigationResult navResult = await navigationService.SelectTabAsync(tab, parameters);
            if (navResult.Success)
            {
                return;
            }

            LoggingManager.Current.SendNavigationError(navResult.Exception);
        }

        public static async Task NavigateToPageAsync(this INavigationService navigationService, string path,
            INavigationParameters parameters = null, bool useModalNavigation = false, bool isAnimated = true)
        {
            await performNavigation(navigationService, path, parameters, useModalNavigation, isAnimated);
        }

        public static async Task NavigateToPageAsync(this INavigationService navigationService, string path,
            int backCount, INavigationParameters parameters = null, bool useModalNavigation = false,
            bool isAnimated = true)
        {
            // The back segments come first: backCount 2 with path "EditPage" gives
            // "../../EditPage", which removes two pages and then pushes EditPage.
            await performNavigation(navigationService, createGoBackPath(backCount) + path, parameters,
                useModalNavigation, isAnimated);
        }

        /// <summary>
        /// Will Set the page as the root page for the navigation stack
        /// No Navigation-Framework fo wrapping the page
        /// </summary>
        public static async Task SetPageAsRootAsync(this INavigationService navigationService, string path,
            INavigationParameters parameters = null, bool useModalNavigation = false, bool isAnimated = true)
        {
            // The leading "/" makes the URI absolute, so Prism replaces the whole navigation stack
            // with this page.
            await performNavigation(navigationService, "/" + path, parameters, useModalNavigation, isAnimated);
        }

        /// <summary>
        /// Will Set the page as the root page for the navigation stack.
        /// Wraps the page in a Navigation-Framework
        /// </summary>
        public static async Task SetPageAsRootWithNavigationPageAsync(this INavigationService navigationService,
            string path, INavigationParameters parameters = null, bool useModalNavigation = false,
            bool isAnimated = true)
        {
            // Same absolute reset, but the page sits inside a NavigationPage; "Home" becomes
            // "/NavigationPage/Home".
            await performNavigation(navigationService, "/NavigationPage/" + path, parameters, useModalNavigation,
                isAnimated);
        }

        public static async Task GoBackToRootAsync(this INavigationService navigationService,
            INavigationParameters parameters = null)
        {
            INavigationResult navResult = await navigationService.GoBackToRootAsync(parameters);
            if (navResult.Success)
            {
                return;
            }

            LoggingManager.Current.SendNavigationError(navResult.Exception);
        }

        public static async Task NavigateToLogin(this INavigationService navigationService,
            INavigationParameters parameters = null)
        {
            // The breadcrumb is recorded before navigating, so it is already in the trail if the
            // navigation error below is reported.
            LoggingManager.Current.AddActionBreadcrumb("Login");
            INavigationResult navResult = await navigationService.NavigateAsync("/NavigationPage/LoginPage", parameters);
            if (navResult.Success)
            {
                return;
            }

            LoggingManager.Current.SendNavigationError(navResult.Exception);
        }

        public static async Task GoBackAsync(this INavigationService navigationService, int backCount,
            INavigationParameters parameters = null, bool useModalNavigation = false, bool isAnimated = true)
        {
            await performNavigation(navigationService, createGoBackPath(backCount),
                parameters, useModalNavigation, isAnimated);
        }


        public static async Task GoBackAsync(this INavigationService navigationService, string toPage,
            INavigationParameters parameters = null, bool useModalNavigation = false, bool isAnimated = true)
        {
            // Reads the current path from the service at call time, so the back count reflects the
            // stack as it is now; createGoBackToPagePath shows what happens when the name is not
            // on that path.
            await performNavigation(navigationService, createGoBackToPagePath(navigationService.GetNavigationUriPath(), toPage),
                parameters, useModalNavigation, isAnimated);
        }

        public static async Task GoBackAsync(this INavigationService navigationService,
            INavigationParameters parameters = null, bool useModalNavigation = false, bool isAnimated = true)
        {
            INavigationResult navResult =
                await navigationService.GoBackAsync(parameters, useModalNavigation, isAnimated);
            if (navResult.Success)
            {
                return;
            }

            LoggingManager.Current.SendNavigationError(navResult.Exception);
        }
    }
}
