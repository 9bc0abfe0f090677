using Prism.Mvvm;
using Prism.Navigation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation
{
    /// <summary>
    /// A floating action button of the main page. A tap selects the tab named in TabToSelect and
    /// then navigates to NavigationPath with Parameters.
    /// </summary>
    public class AppActionButtonItem : BindableBase
    {
        private string _icon = "";
        private MainMenuItemType _menuType;
        private string _tabToSelect = "";
        private string _navigationPath = "";
        private NavigationParameters _parameters = new NavigationParameters();

        public string Icon { get => _icon; set => SetProperty(ref _icon, value); }

        public MainMenuItemType MenuType { get => _menuType; set => SetProperty(ref _menuType, value); }

        public string TabToSelect { get => _tabToSelect; set => SetProperty(ref _tabToSelect, value); }

        public string NavigationPath { get => _navigationPath; set => SetProperty(ref _navigationPath, value); }

        public NavigationParameters Parameters { get => _parameters; set => SetProperty(ref _parameters, value); }
    }
}
