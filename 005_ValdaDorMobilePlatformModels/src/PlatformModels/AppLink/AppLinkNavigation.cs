using Prism.Navigation;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.AppLink
{
    /// <summary>
    /// A navigation waiting to run: the link's details and the parameters handed to the page.
    /// </summary>
    public class AppLinkNavigation
    {
        public AppLinkNavigation(AppLinkDetails details, NavigationParameters navigationParameters)
        {
            Details = details;
            NavigationParameters = navigationParameters ?? new NavigationParameters();
        }

        public AppLinkDetails Details { get; }

        public NavigationParameters NavigationParameters { get; }
    }
}
