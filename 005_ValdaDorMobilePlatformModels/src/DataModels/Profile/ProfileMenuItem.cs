using Prism.Mvvm;
using Prism.Navigation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Navigation;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile {
    /// <summary>
    ///     Clss contains the data to manage the View for Profile Menu
    /// </summary>
    public class ProfileMenuItem : BindableBase {
        /// <summary>
        /// CellType starts as Normal and IsVisible starts false, so an item stays hidden until
        /// IsVisible is set.
        /// </summary>
        NavigationCellType _cellType = NavigationCellType.Normal;
        private string _icon = "";
        private bool _isLoading = false;
        private bool _isVisible = false;
        private NavigationParameters _navigationParameters = new NavigationParameters();
        private string _navigationUrl = "";
        private string _title = "";

        /// <summary>
        ///     Defines if the Item should be visible
        /// </summary>
        public bool IsVisible {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        /// <summary>
        ///     The Title displayed on the Item
        /// </summary>
		public string Title {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        ///     The Icon displayed on the Item
        /// </summary>
        public string Icon {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        /// <summary>
        ///     The Url that the Navigator navigates to
        /// </summary>
		public string NavigationUrl {
            get => _navigationUrl;
            set => SetProperty(ref _navigationUrl, value);
        }

        /// <summary>
        ///     Defines if the view item is loading
        /// </summary>
        public bool IsLoading {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        ///     The <see cref="NavigationCellType" /> which defines the type of cell to be displayed on the View
        /// </summary>
		public NavigationCellType CellType {
            get => _cellType;
            set => SetProperty(ref _cellType, value);
        }

        /// <summary>
        ///     The <see cref="Prism.Navigation.NavigationParameters" /> for passing data across when
        ///     navigating
        /// </summary>
        public NavigationParameters NavigationParameters {
            // The getter never returns null. If null was assigned, a new empty
            // NavigationParameters is created here. That replacement raises no PropertyChanged, so
            // bindings that already saw null are not told.
            get {
                if (_navigationParameters is null) {
                    _navigationParameters = new NavigationParameters();
                }

                return _navigationParameters;
            }
            set => SetProperty(ref _navigationParameters, value);
        }
    }
}
