using Prism.Navigation;
using Prism.Services.Dialogs;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.AppLink
{
    /// <summary>
    /// A navigation waiting to run: the link's details and the parameters handed to the page, or,
    /// for a link shown as a dialog, to the dialog.
    /// </summary>
    public class AppLinkNavigation
    {
        public AppLinkNavigation(AppLinkDetails details, NavigationParameters navigationParameters)
        {
            Details = details;
            NavigationParameters = navigationParameters ?? new NavigationParameters();
            DialogParameters = new DialogParameters();
        }

        public AppLinkNavigation(AppLinkDetails details, NavigationParameters navigationParameters, DialogParameters dialogParameters)
            : this(details, navigationParameters)
        {
            DialogParameters = dialogParameters ?? new DialogParameters();
        }

        public AppLinkDetails Details { get; }

        public NavigationParameters NavigationParameters { get; }

        public DialogParameters DialogParameters { get; }
    }
}
