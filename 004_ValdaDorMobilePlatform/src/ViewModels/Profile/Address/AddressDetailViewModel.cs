/*
 * Drives the page that adds, edits or deletes one user address and shows it as a pin on a map.
 * When the view is created, viewSetup points the map camera at the device's last known location or
 * at fixed fallback coordinates. If a UserAddress arrived as the "SelectedAddress" navigation
 * parameter, it then loads country and province lists, fills the shared UserAddressContext from
 * that address and pins the address's coordinates. The bindable properties read and write that
 * context's fields directly. The picker and Google search commands write into it, and save and
 * delete send it to the profile repository before navigating back with "RefreshAddressList".
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Syncfusion.SfMaps.XForms;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Google;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Maps;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Services.Logging;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.Address
{
    public class AddressDetailViewModel : ValdaDorPermissionViewModelBase
    {
        #region Fields
        
        /// <summary>
        /// Used for three calls: the company profile lookup during save, the save itself and the
        /// delete.
        /// </summary>
        private readonly IMyProfileRepository _myProfileRepository;
        private readonly IPickerValueRepository _pickerValueRepository;
        /// <summary>
        /// Supplies the country and province lists. Both setupDefaultContext and searchGoogleAction
        /// request them with the same true argument.
        /// </summary>
        private readonly ISearchMasterRepository _searchMasterRepository;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// The one object that holds all form state. Properties expose its fields by ref, save
        /// sends it whole and delete reads its Id. It starts empty and is filled by SetAddress only
        /// in edit mode.
        /// </summary>
        private readonly UserAddressContext _context;

        /// <summary>
        /// X carries latitude and Y carries longitude, because setMapDetails builds it as new
        /// Point(latitude, longitude). It stays at 0,0 until viewSetup runs.
        /// </summary>
        private Point _cameraLocation;
        /// <summary>
        /// Holds at most the single marker built by setMapDetails. It is swapped for a new
        /// collection each time rather than edited in place.
        /// </summary>
        private ObservableCollection<ExtendedMapMarker> _currentPin;
        
        /// <summary>
        /// Set to true only when a UserAddress was passed in. It later picks the analytics event
        /// name on save.
        /// </summary>
        private bool _isEditing;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Stores dependencies and wires the commands. No data is loaded here; loading waits for
        /// OnViewCreated, when navigation parameters are available.
        /// </summary>
        public AddressDetailViewModel(
            INavigationService navigationService, 
            IPageDialogService pageDialogService,
            IMyProfileRepository  myProfileRepository,
            IPickerValueRepository pickerValueRepository,
            ISearchMasterRepository searchMasterRepository,
            IDialogService dialogService) : base(navigationService, pageDialogService)
        {
            _myProfileRepository = myProfileRepository;
            _pickerValueRepository = pickerValueRepository;
            _searchMasterRepository = searchMasterRepository;
            _dialogService = dialogService;
            
            _context = new UserAddressContext();

            _currentPin = new ObservableCollection<ExtendedMapMarker>();
            _cameraLocation = new Point()
            {
                X = 0.0,
                Y = 0.0
            };

            SearchGoogleClickCommand = new DelegateCommand(searchGoogleAction);
            SaveAddressClickCommand = new DelegateCommand(saveAddressAction);
            SelectAddressTypeClickCommand = new DelegateCommand(selectAddressTypeAction);
            SelectCountryClickCommand = new DelegateCommand(selectCountryAction);
            SelectProvinceClickCommand = new DelegateCommand(selectProvinceAction);
            DeleteAddressClickCommand = new DelegateCommand(deleteAddressAction);
        }
        
        #endregion
        
        #region Event Handling

        /// <summary>
        /// All initial loading happens here, so the page is set up once per view creation rather
        /// than in the constructor.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }
        
        #endregion 
        
        #region Methods

        /// <summary>
        /// Loads address types synchronously, then countries and then provinces. A failed response
        /// is only fatal when it also has no cached data. For example, a failed country call that
        /// still carries cached data continues with that cached list. On a fatal failure it alerts,
        /// sets NoContent, navigates back and returns without touching the context.
        /// </summary>
        private async Task setupDefaultContext(UserAddress address)
        {
            // Default Values
            var addressTypes = _pickerValueRepository.GetAddressTypeList();
            var countriesResponse = await _searchMasterRepository.GetCountries(true);
            
            if (countriesResponse.HasFailed && !countriesResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), countriesResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.Close));
                ChangeContentStatus(LoadingStatus.NoContent);
                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Failed To Get Countries");
                await NavigationService.GoBackAsync();
                return;
            }

            // Provinces are requested only after countries succeed, so a country failure never
            // triggers a second alert.
            var provinceResponse = await _searchMasterRepository.GetProvinces(true);
            
            if (provinceResponse.HasFailed && !provinceResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), provinceResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.Close));
                ChangeContentStatus(LoadingStatus.NoContent);
                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Failed To Get Provinces");
                await NavigationService.GoBackAsync();
                return;
            } 

            // The context is filled only when both lists are non-null; otherwise it keeps the
            // defaults it was created with.
            if (countriesResponse.Data != null && provinceResponse.Data != null)
                _context.SetAddress(address, addressTypes, countriesResponse.Data, provinceResponse.Data);
        }

        /// <summary>
        /// Positions the camera first and then branches on add or edit mode. In edit mode the map
        /// is set twice: first camera-only on the device or fallback position, then with a pin on
        /// the saved address's coordinates.
        /// </summary>
        private async Task viewSetup()
        {
            // The location lookup runs only with permission. Without permission, or with no cached
            // fix, location stays null and the fallback coordinates are used.
            var hasLocationPermission = await CheckLocationWhenInUsePermissions();
            Location location = null;
            if (hasLocationPermission)
                location = await Geolocation.GetLastKnownLocationAsync();
            if (location != null)
            {
                // Setup Map
                setMapDetails(location.Latitude, location.Longitude, true);
            }
            else
            {
                // Setup Map 
                setMapDetails(-26.1715173, 28.0050051, true);
            }
            
            
            // The pattern match requires the value to actually be a UserAddress; any other value,
            // or no key at all, falls through to add mode.
            if (NavigationParameters.ContainsKey("SelectedAddress") &&
                NavigationParameters["SelectedAddress"] is UserAddress address)
            {
                IsEditing = true;
                
                SetPageTitle("Edit Address");
                // Loading is shown while the country and province lists are fetched, and is
                // replaced by ShowContent once the pin is placed.
                ChangeContentStatus(LoadingStatus.Loading);
                
                // This runs before the pin is placed, because the pin label is read from
                // TypeDescription, which lives in the context this call fills.
                await setupDefaultContext(address);

                // Setup Map 
                setMapDetails(address.Latitude, address.Longitude, false);
                
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                // In add mode no pin is created and the context coordinates keep their defaults
                // until a Google search result supplies them.
                SetPageTitle("Add Address");
                
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
        }
        
        /// <summary>
        /// Normalises null to an empty title. For example, SetPageTitle(null) and SetPageTitle("")
        /// both give PageTitle "", while "Edit Address" is kept as is.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "";
            }
            else
                PageTitle = pageTitle;
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// Each property passes the context's own field by ref to SetProperty, so a replaced
        /// ValidatableObject is stored in the context that Validate and SaveUserAddress later read.
        /// The command handlers set .Value on the existing object instead of replacing it.
        /// </summary>
        public ValidatableObject<bool> IsDefault
        {
            get => _context.IsDefault;
            set => SetProperty(ref _context.IsDefault, value);
        }

        public ValidatableObject<AddressType> Type
        {
            get => _context.Type;
            set => SetProperty(ref _context.Type, value);
        }

        public ValidatableObject<string> TypeDescription
        {
            get => _context.TypeDescription;
            set => SetProperty(ref _context.TypeDescription, value);
        }

        public ValidatableObject<string> Address1
        {
            get => _context.Address1;
            set => SetProperty(ref _context.Address1, value);
        }

        public ValidatableObject<string> Address2
        {
            get => _context.Address2;
            set => SetProperty(ref _context.Address2, value);
        }

        public ValidatableObject<string> Suburb
        {
            get => _context.Suburb;
            set => SetProperty(ref _context.Suburb, value);
        }
        
        public ValidatableObject<string> PostalCode
        {
            get => _context.PostalCode;
            set => SetProperty(ref _context.PostalCode, value);
        }
        
        public ValidatableObject<string> City
        {
            get => _context.City;
            set => SetProperty(ref _context.City, value);
        }
        
        public ValidatableObject<MasterCountry> Country
        {
            get => _context.Country;
            set => SetProperty(ref _context.Country, value);
        }

        /// <summary>
        /// Bound map centre; see _cameraLocation for which axis holds latitude.
        /// </summary>
        public Point CameraLocation
        {
            get => _cameraLocation;
            set => SetProperty(ref _cameraLocation, value);
        }

        /// <summary>
        /// Marker source for the map, replaced as a whole by setMapDetails so the binding sees a
        /// new collection.
        /// </summary>
        public ObservableCollection<ExtendedMapMarker> CurrentPin
        {
            get => _currentPin;
            set => SetProperty(ref _currentPin, value);
        }

        public ValidatableObject<MasterProvince> Province
        {
            get => _context.Province;
            set => SetProperty(ref _context.Province, value); 
        }
        
        /// <summary>
        /// Read by saveAddressAction to decide whether a company id must be fetched before saving.
        /// </summary>
        public ValidatableObject<bool> LinkToCompany
        {
            get => _context.LinkToCompany;
            set => SetProperty(ref _context.LinkToCompany, value); 
        }

        /// <summary>
        /// Exposed for binding; it is true only for an existing address, such as the one passed to
        /// deleteAddressAction through _context.Id.
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set => SetProperty(ref _isEditing, value);
        }
        
        #endregion

        #region Commands
        
        /// <summary>
        /// Created once in the constructor and getter-only, so bindings never see them change.
        /// </summary>
        public DelegateCommand SearchGoogleClickCommand { get; }
        public DelegateCommand  SaveAddressClickCommand { get; }
        public DelegateCommand  SelectAddressTypeClickCommand { get; }
        public DelegateCommand  SelectCountryClickCommand { get; }
        public DelegateCommand  SelectProvinceClickCommand { get; }
        public DelegateCommand  DeleteAddressClickCommand { get; }
        

        /// <summary>
        /// Returns early if a dialog is already open, which stops repeated taps from stacking
        /// pickers. Location is optional: without permission or a fix, Latitude and Longitude in
        /// the options are null.
        /// </summary>
        private async void searchGoogleAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;
            
            var locationPermission = await CheckDevicePermission(new Permissions.LocationWhenInUse(),
                    LocalizationKey.LocationPermissionRequired);
            Location location = null;
            if (locationPermission)
                location = await Geolocation.GetLastKnownLocationAsync();

            var dialogParameters = new DialogParameters
            {
                {"PickerOptions", new GooglePlaceSearchOptions() {ItemType = ValuePickerItemType.GooglePlaceSearch, Longitude = location?.Longitude, Latitude = location?.Latitude}}
            };
            
            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
                
            // Only a PickerResult whose Value is a GoogleAddressDetailResult changes the form; a
            // cancelled dialog or any other value leaves everything untouched.
            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);
            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                if (pickerResult.Value is not GoogleAddressDetailResult address) return;
                // The master lists are fetched again here so the Google country code and province
                // name can be matched to list entries. A fatal failure alerts and leaves the form
                // unchanged.
                var countriesResponse = await _searchMasterRepository.GetCountries(true);
                if (countriesResponse.HasFailed && !countriesResponse.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(
                        LocalizationHelper.Localize(LocalizationKey.Oops), countriesResponse.UserMessage,
                        LocalizationHelper.Localize(LocalizationKey.Close));
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }
                var provinceResponse = await _searchMasterRepository.GetProvinces(true);
                if (provinceResponse.HasFailed && !provinceResponse.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(
                        LocalizationHelper.Localize(LocalizationKey.Oops), provinceResponse.UserMessage,
                        LocalizationHelper.Localize(LocalizationKey.Close));
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }

                // Only these fields and the map are overwritten; Address1, Type and
                // TypeDescription keep whatever the user entered.
                Address2.Value = address.StreetAddress;
                Suburb.Value = address.Suburb;
                PostalCode.Value = address.PostalCode;
                City.Value = address.City;
                // FirstOrDefault leaves Value null when nothing matches. Country is matched on
                // Code equal to the result's CountryCode, and Province on its Province text equal
                // to the result's Province.
                Country.Value = countriesResponse.Data.FirstOrDefault(x => x.Code.Equals(address.CountryCode));
                Province.Value = provinceResponse.Data.FirstOrDefault(x => x.Province.Equals(address.Province));
                
                // Setup Map 
                setMapDetails(address.Latitude, address.Longitude, false);
            }
        }

        /// <summary>
        /// Validation runs first, so an invalid form makes no network calls. The order then is:
        /// company id resolution, save, analytics, a success alert, and finally navigating back
        /// with RefreshAddressList true so the previous page can reload its list.
        /// </summary>
        private async void saveAddressAction()
        {
            if(!_context.Validate())
                return;

            ChangeContentStatus(LoadingStatus.Loading);
            
            if (LinkToCompany.Value)
            {
                // The company profile is fetched on every save when linking is on, and its
                // CompanyId is stored on the context before SaveUserAddress sends it.
                var profileResult = await _myProfileRepository.GetUserCompanyProfile(true);

                if (profileResult.HasFailed)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), LocalizationHelper.Localize(LocalizationKey.AlertSomethingWentWrong),
                        LocalizationHelper.Localize(LocalizationKey.Close));
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }

                _context.CompanyId = profileResult.Data.CompanyId;
            }
            else
            {
                // Zero is written explicitly, so a context that previously held a company id is
                // cleared when linking is switched off.
                _context.CompanyId = 0;
            }
            
            var saveResponse = await _myProfileRepository.SaveUserAddress(_context); 
            if (saveResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), saveResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.Close));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            // The event name depends on the mode: "Profile-Address-Save" when editing and
            // "Profile-Address-Add" when adding.
            LogAnalyticsEvent(IsEditing ? "Profile-Address-Save" : "Profile-Address-Add");
            
            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success),
                LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully), LocalizationHelper.Localize(LocalizationKey.Close));
                
            ChangeContentStatus(LoadingStatus.ShowContent);
            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Saved Address");
            await NavigationService.GoBackAsync(new NavigationParameters
            {
                {"RefreshAddressList", true}
            });
        }

        /// <summary>
        /// Opens the shared value picker in address-type mode and accepts only an AddressType
        /// result; anything else returns without change.
        /// </summary>
        private async void selectAddressTypeAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            var dialogParameters = new DialogParameters
            {
                {"PickerOptions", new PickerOptionBase() {ItemType = ValuePickerItemType.AddressType}}
            };
            
            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            
            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);
            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                if (pickerResult.Value is not AddressType type) return;
                Type.Value = type;
            }
        }
        
        /// <summary>
        /// Same picker flow as above, but for countries; only a MasterCountry result is written to
        /// Country.Value.
        /// </summary>
        private async void selectCountryAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            var dialogParameters = new DialogParameters
            {
                {"PickerOptions", new PickerOptionBase() {ItemType = ValuePickerItemType.MasterCountry}}
            };
            
            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            
            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);
            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                if (pickerResult.Value is not MasterCountry country) return;
                Country.Value = country;
            }
        }

        /// <summary>
        /// Same picker flow as above, but for provinces; only a MasterProvince result is written to
        /// Province.Value.
        /// </summary>
        private async void selectProvinceAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            var dialogParameters = new DialogParameters
            {
                {"PickerOptions", new PickerOptionBase() {ItemType = ValuePickerItemType.MasterProvince}}
            };
            
            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            
            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);
            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                if (pickerResult.Value is not MasterProvince province) return;
                Province.Value = province;
            }
        }

        /// <summary>
        /// Asks for confirmation first: DisplayAlertAsync with accept and cancel labels returns
        /// true only when Delete is chosen. It then deletes by the context's Id and navigates back
        /// with the same refresh flag that save uses.
        /// </summary>
        private async void deleteAddressAction()
        {
            var mustDelete = await PageDialogService.DisplayAlertAsync(
                LocalizationHelper.Localize(LocalizationKey.ApplicationErrorPopupTitle),
                LocalizationHelper.Localize(LocalizationKey.DeleteThisAddress),
                LocalizationHelper.Localize(LocalizationKey.Delete),
                LocalizationHelper.Localize(LocalizationKey.Cancel));

            if (!mustDelete) return;
            
            ChangeContentStatus(LoadingStatus.Loading);
            
            var saveResponse = await _myProfileRepository.DeleteUserAddress(_context.Id); 
            if (saveResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), saveResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.Close));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            LogAnalyticsEvent("Profile-Address-Delete");
            
            await PageDialogService.DisplayAlertAsync(
                LocalizationHelper.Localize(LocalizationKey.Success),
                LocalizationHelper.Localize(LocalizationKey.DeletedSuccessfully),
                LocalizationHelper.Localize(LocalizationKey.Close));
            
            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Deleted Address");
            await NavigationService.GoBackAsync(new NavigationParameters
            {
                {"RefreshAddressList", true}
            });
        }
        
        /// <summary>
        /// With cameraOnly set to true, only the camera moves. With false, the coordinates are also
        /// stored in the context, so they are saved with the address, and the pin is rebuilt.
        /// Coordinates are formatted with the invariant culture, so -26.1715173 becomes
        /// "-26.1715173" even on a device whose locale uses a comma as the decimal separator.
        /// </summary>
        private void setMapDetails(double latitude, double longitude, bool cameraOnly)
        {
            CameraLocation = new Point(latitude, longitude);
            
            if (cameraOnly) return;
            
            _context.Latitude = latitude;
            _context.Longitude = longitude;

            var  temp = new ObservableCollection<ExtendedMapMarker>
            {
                new ExtendedMapMarker()
                {
                    // The label is read when the marker is built, so later edits to
                    // TypeDescription do not update an existing pin.
                    Label = TypeDescription.Value,
                    Longitude = longitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Latitude = latitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Icon = "\uf3c5"
                }
            };

            // Assigning a new collection through the property raises a change notification, and
            // the previous marker is dropped.
            CurrentPin = temp;
        }
        
        #endregion
    }
}
