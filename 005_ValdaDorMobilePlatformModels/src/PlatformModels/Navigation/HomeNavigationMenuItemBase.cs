using System.Windows.Input;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation
{
    /// <summary>
    /// A tile on the home screen: a gradient card with a badge count, running NavigationCommand
    /// when tapped.
    /// </summary>
    public class HomeNavigationMenuItemBase : NavigationMenuItemBase
    {
        private HomeMenuItemType _menuType;
        /// <summary>
        /// The badge count is text, not a number, and starts empty.
        /// </summary>
        private string _badgeCount = "";
        private Color _gradientLightColour;
        /// <summary>
        /// Bindings must use the names as spelled: Colour here, but Color on this line and the
        /// next.
        /// </summary>
        private Color _gradientMediumColor;
        private Color _gradientDarkColor;
        /// <summary>
        /// Starts null until a command is assigned.
        /// </summary>
        private ICommand _navigationCommand;

        public HomeMenuItemType MenuType { get => _menuType; set => SetProperty(ref _menuType, value); }

        public string BadgeCount { get => _badgeCount; set => SetProperty(ref _badgeCount, value); }

        public Color GradientLightColour { get => _gradientLightColour; set => SetProperty(ref _gradientLightColour, value); }

        public Color GradientMediumColor { get => _gradientMediumColor; set => SetProperty(ref _gradientMediumColor, value); }

        public Color GradientDarkColor { get => _gradientDarkColor; set => SetProperty(ref _gradientDarkColor, value); }

        public ICommand NavigationCommand { get => _navigationCommand; set => SetProperty(ref _navigationCommand, value); }
    }
}
