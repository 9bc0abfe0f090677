using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation
{
    /// <summary>
    /// An entry of the main tab bar or the app menu. NavigationUrl is the page path navigated to
    /// when the entry is tapped.
    /// </summary>
    public class MainMenuNavigationItem : NavigationMenuItemBase
    {
        private MainMenuItemType _menuType;
        private string _navigationUrl = "";

        public MainMenuItemType MenuType { get => _menuType; set => SetProperty(ref _menuType, value); }

        public string NavigationUrl { get => _navigationUrl; set => SetProperty(ref _navigationUrl, value); }
    }
}
