using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation
{
    /// <summary>
    /// What every menu entry shows: a title, an icon glyph and, while its action runs, a busy
    /// indicator. CellType picks the cell layout and how a tap is handled.
    /// </summary>
    public class NavigationMenuItemBase : BindableBase
    {
        private string _title = "";
        private string _icon = "";
        private NavigationCellType _cellType;
        private bool _isLoading = false;

        public string Title { get => _title; set => SetProperty(ref _title, value); }

        public string Icon { get => _icon; set => SetProperty(ref _icon, value); }

        public NavigationCellType CellType { get => _cellType; set => SetProperty(ref _cellType, value); }

        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }
    }
}
