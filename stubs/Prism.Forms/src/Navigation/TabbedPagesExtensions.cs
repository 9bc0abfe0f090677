// Stand-in for Prism (Prism.Forms), written from this app's calls: selecting a tab by the name its
// page is registered under.
using System;
using System.Threading.Tasks;

namespace Prism.Navigation.TabbedPages
{
    public static class TabbedPagesExtensions
    {
        public static Task<INavigationResult> SelectTabAsync(this INavigationService navigationService, string name,
            INavigationParameters parameters = null)
        {
            if (navigationService is PageNavigationService pageNavigationService)
                return pageNavigationService.SelectTabAsync(name, parameters);
            return Task.FromResult<INavigationResult>(new NavigationResult(
                new NotSupportedException("Tabs are selected through the navigation service of a page.")));
        }
    }
}
