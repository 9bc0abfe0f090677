// Stand-in for Prism (Prism.Forms), written from this app's calls: navigation by name and path.
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        /// <summary>
        /// Navigates along a path of registered names: "/A" replaces the whole stack, "NavigationPage/A"
        /// wraps A in a NavigationPage, "A/B" pushes both, "../" goes back one page, and
        /// "A?key=value" hands the query to A along with the parameters.
        /// </summary>
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null,
            bool? useModalNavigation = null, bool animated = true);

        /// <summary>Pops the current page (pushed or modal) and hands the parameters back.</summary>
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null,
            bool animated = true);

        Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null);

        /// <summary>The registered names of the pages from MainPage to the current one, as "/A/B/C".</summary>
        string GetNavigationUriPath();
    }
}
