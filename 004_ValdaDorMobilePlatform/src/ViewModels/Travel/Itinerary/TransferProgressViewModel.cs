/*
 * Drives a map screen that follows one transfer booking inside a trip. It resolves the trip and
 * the transfer item from navigation parameters, loads the transfer's status updates from the
 * itinerary repository and places typed markers in CurrentPins. When an update reports a driver
 * location, only the driver marker is placed or moved; otherwise it uses the pickup point, the
 * drop-off point and the device's own location. Each marker change recomputes the map bounds and
 * camera centre from all pins and clamps the zoom level into the range set in the constructor.
 * viewSetup must complete first, because every later fetch reads CurrentTrip and CurrentTripItem.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;
using Prism.Services;
using Prism.Commands;
using Prism.Services.Dialogs;
using Syncfusion.SfMaps.XForms;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Extensions;
using ValdaDor.Mobile.Platform.Abstractions;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Transfer;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Transfer;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Maps;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary
{
    /// <summary>
    /// Keeps the shared state: the resolved trip and item, the latest update list, and the pins,
    /// bounds, camera point and zoom bound to the map view.
    /// </summary>
    public class TransferProgressViewModel : ValdaDorPermissionViewModelBase
    {
        #region Injected Services
        private readonly IDialogService _dialogService;
        private readonly ITripItineraryRepository _tripItineraryRepository;
        #endregion
        
        #region Private Properties
        /// <summary>
        /// Replaced with a new collection on every successful fetch, not cleared, so a dialog that
        /// was opened earlier keeps the list it was given.
        /// </summary>
        private ObservableCollection<TransferUpdate> _transferUpdates;
        private int ItemNumber { get; set; }
        private long TransferUpdateId { get; set; }
        
        /// <summary>
        /// Glyph sizes for the marker icons. They are read once in the constructor from
        /// platform-specific resources, and the user marker uses the smaller one.
        /// </summary>
        private double DefaultIconSize { get; }
        private double SmallIconSize { get; set; }
        #endregion

        #region Bindable Properties
        private int _zoomLevel;
        private int _minZoomLevel;
        private int _maxZoomLevel;
        private LatLngBounds _currentMapBounds;
        private Point _currentCameraPosition;
        private TravelCart _currentTrip;
        private TransferCartItem _currentTripItem;
        private ObservableCollection<TransferMapMarker> _currentPins;
        
        /// <summary>
        /// Degrees of padding added on every side of the pin extent in calculateMapBoundsAction. It
        /// is not set here, so it stays 0 unless the view assigns it, which gives bounds that fit
        /// the pins exactly.
        /// </summary>
        public double ViewFactor { get; set; }

        /// <summary>
        /// Starts at 0, below MinZoomLevel. It is first pulled up to MinZoomLevel when
        /// calculateMapBoundsAction runs, or step by step through zoomInAction.
        /// </summary>
        public int ZoomLevel
        {
            get => _zoomLevel;
            set => SetProperty(ref _zoomLevel, value);
        }

        public int MinZoomLevel
        {
            get => _minZoomLevel;
            set => SetProperty(ref _minZoomLevel, value);
        }

        public int MaxZoomLevel
        {
            get => _maxZoomLevel;
            set => SetProperty(ref _maxZoomLevel, value);
        }

        public LatLngBounds CurrentMapBounds
        {
            get => _currentMapBounds;
            set => SetProperty(ref _currentMapBounds, value);
        }

        public Point CurrentCameraPosition
        {
            get => _currentCameraPosition;
            set => SetProperty(ref _currentCameraPosition, value);
        }

        public TravelCart CurrentTrip
        {
            get => _currentTrip;
            set => SetProperty(ref _currentTrip, value);
        }

        public TransferCartItem CurrentTripItem
        {
            get => _currentTripItem;
            set => SetProperty(ref _currentTripItem, value);
        }

        public ObservableCollection<TransferMapMarker> CurrentPins
        {
            get => _currentPins;
            set => SetProperty(ref _currentPins, value);
        }
        #endregion
        
        #region Clicks

        public DelegateCommand ViewTransferUpdatesClickCommand { get; set; }
        public DelegateCommand RefreshTripsClickCommand { get; }
        public DelegateCommand CalculateMapBoundsClickCommand { get; } 
        public DelegateCommand ZoomInClickCommand { get; }
        public DelegateCommand ZoomOutClickCommand { get; }
        #endregion

        /// <summary>
        /// Wires the commands, sets empty map state (no pins, bounds and camera at 0,0) and reads
        /// the icon sizes before the view is shown.
        /// </summary>
        public TransferProgressViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IDialogService dialogService, ITripItineraryRepository tripItineraryRepository) : base(navigationService, pageDialogService)
        {
            _dialogService = dialogService;
            _tripItineraryRepository = tripItineraryRepository;
            
            ViewTransferUpdatesClickCommand = new DelegateCommand(viewTransferUpdatesAction);
            RefreshTripsClickCommand = new DelegateCommand(refreshTripsAction);
            CalculateMapBoundsClickCommand = new DelegateCommand(calculateMapBoundsAction);
            ZoomInClickCommand = new DelegateCommand(zoomInAction);
            ZoomOutClickCommand = new DelegateCommand(zoomOutAction);

            _currentTrip = null;
            _currentTripItem = null;
            _currentPins = new ObservableCollection<TransferMapMarker>();
            _currentMapBounds = new LatLngBounds(new Position(0, 0), new Position(0, 0));
            _currentCameraPosition = new Point(0, 0);

            _transferUpdates = new ObservableCollection<TransferUpdate>();

            // Picks the resource entry whose platform list contains Device.RuntimePlatform; First
            // throws if the resource has no entry for the running platform.
            DefaultIconSize = double.Parse(ResourceDictionaryHelper.GetResourceValue<OnPlatform<double>>("ValdaDor.Font.Size.Icons.Large").Platforms.First(x => x.Platform.Any(s => s == Device.RuntimePlatform)).Value.ToString());
            SmallIconSize = double.Parse(ResourceDictionaryHelper.GetResourceValue<OnPlatform<double>>("ValdaDor.Font.Size.Icons.Default").Platforms.First(x => x.Platform.Any(s => s == Device.RuntimePlatform)).Value.ToString());

            // Zoom range used by the clamps in calculateMapBoundsAction and by the zoom commands.
            _minZoomLevel = 7;
            _maxZoomLevel = 20;
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// Runs once when the view is created. It shows the loading state, requires location
        /// permission, resolves the transfer item and loads its updates before it shows content;
        /// every failure alerts the user and navigates back.
        /// </summary>
        private async Task viewSetup()
        {
            SetPageTitle();

            ChangeContentStatus(LoadingStatus.Loading);

            // Request location permissions
            var allowLocationUsage = await CheckLocationWhenInUsePermissions();
            // Without location permission the screen is left before any trip data is read.
            if (!allowLocationUsage)
            {
                await NavigationService.GoBackAsync();
                return;
            }

            // Check if navigation contains a Trip, if so set the initial values and use item number to pull data
            var hasItinerary = NavigationParameters.TryGetValue("TripDetail", out TravelCart cart);
            var hasItemNumber = NavigationParameters.TryGetValue("ItemNumber", out int itemNumber);
            var hasCartGuid = NavigationParameters.TryGetValue("Guid", out Guid cartGuid);
            var hasTransferUpdate = NavigationParameters.TryGetValue("TransferUpdateId", out long transferUpdateId);
            // First path: the caller passed the whole trip, so no fetch is needed.
            // TransferUpdateId becomes 0 here when that parameter is absent, because TryGetValue
            // yields the default.
            if (hasItinerary && hasItemNumber)
            {
                var tripItem = cart.Items.FirstOrDefault(x => x.ItemNumber == itemNumber);

                // Also catches a missing item (null) or an item number that belongs to a
                // non-transfer booking.
                if (tripItem is not TransferCartItem transferItem)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.General_Alert_ViewItinerary_Title), LocalizationHelper.Localize(LocalizationKey.General_Alert_ViewItinerary_ShareContentMessage), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    await NavigationService.GoBackAsync();
                    return;
                }

                CurrentTrip = cart;
                CurrentTripItem = transferItem;
                ItemNumber = itemNumber;
                TransferUpdateId = transferUpdateId;
            }
            else if (hasCartGuid && hasItemNumber && hasTransferUpdate)
            {
                var tripResult = await _tripItineraryRepository.GetTripListDetails(cartGuid, false, true);

                if (tripResult.HasFailed)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.General_Alert_ViewItinerary_Title), LocalizationHelper.Localize(LocalizationKey.General_Alert_ViewItinerary_ShareContentMessage), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    await NavigationService.GoBackAsync();
                    return;
                }

                // Only the first trip in the result is used; a null or empty result leaves cart
                // null, and the type check below then rejects it.
                cart = tripResult.Data?.FirstOrDefault();

                var tripItem = cart?.Items.FirstOrDefault(x => x.ItemNumber == itemNumber);

                if (tripItem is not TransferCartItem transferItem)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.General_Alert_ViewItinerary_Title), LocalizationHelper.Localize(LocalizationKey.General_Alert_ViewItinerary_ShareContentMessage), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    await NavigationService.GoBackAsync();
                    return;
                }

                CurrentTrip = cart;
                CurrentTripItem = transferItem;
                ItemNumber = itemNumber;
                TransferUpdateId = transferUpdateId;
            }
            else
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.General_Alert_ViewItinerary_Title), LocalizationHelper.Localize(LocalizationKey.General_Alert_ViewItinerary_ShareContentMessage), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                await NavigationService.GoBackAsync();
                return;
            }
            
            // The title names the drop-off location, so the item's DropOffLocation is expected to
            // be non-null here.
            SetPageTitle($"Transfer to {CurrentTripItem.DropOffLocation.Name}");
            
            await getTransferUpdates();
            
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// An empty or null argument falls back to the default title "Transfer", which is what the
        /// first call in viewSetup produces.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Transfer";
            }
            else
            {
                PageTitle = pageTitle;
            }
        }
        
        /// <summary>
        /// Fetches the updates for the current trip Guid and item number and then positions the
        /// markers. Shared by initial setup and pull-to-refresh; on failure it alerts and navigates
        /// back without touching the existing pins.
        /// </summary>
        private async Task getTransferUpdates()
        {
            var transferUpdates = await _tripItineraryRepository.GetTransferUpdates(_currentTrip.Guid, _currentTripItem.ItemNumber, false);

            if (transferUpdates.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.General_Alert_ViewItinerary_Title), LocalizationHelper.Localize(LocalizationKey.General_Alert_ViewItinerary_ShareContentMessage), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                await NavigationService.GoBackAsync();
                return;
            }

            _transferUpdates = new ObservableCollection<TransferUpdate>(transferUpdates.Data);

            // Updates are scanned in the order the repository returns them. The first
            // driver-location update ends the method, so once any such update exists, the pickup,
            // drop-off and user markers are not added or moved.
            foreach (var update in _transferUpdates)
            {
                if (update.Type == TransferUpdateType.DriverLocationChanged)
                {
                    // A driver update without coordinates still ends the method, so the map then
                    // shows no new marker at all.
                    if (update?.DriverLatitude != null && update?.DriverLongitude != null)
                    {
                        setMapMarker((double)update.DriverLatitude, (double)update.DriverLongitude, TransferMarkerType.Driver);
                    }

                    return;
                }
            }

            // Pickup and drop-off are added only when both coordinates are present, and each one
            // triggers its own bounds recalculation.
            if (CurrentTripItem.PickUpLocation?.Latitude != null && CurrentTripItem.PickUpLocation?.Longitude != null)
            {
                setMapMarker((double)CurrentTripItem.PickUpLocation.Latitude, (double)CurrentTripItem.PickUpLocation.Longitude, TransferMarkerType.Pickup);
            }
            
            if(CurrentTripItem.DropOffLocation?.Latitude != null && CurrentTripItem.DropOffLocation?.Longitude != null)
            {
                setMapMarker((double)CurrentTripItem.DropOffLocation.Latitude, (double)CurrentTripItem.DropOffLocation.Longitude, TransferMarkerType.DropOff);
            }

            // The device location is optional: any exception from the lookup leaves location null,
            // and the user marker is then skipped.
            Xamarin.Essentials.Location location = null;
            try
            {
                location = await Geolocation.GetLocationAsync();
            }
            catch (Exception)
            {
                // Location services off or lookup failed; the user marker is left out.
            }
                
            if (location != null)
            {
                setMapMarker(location.Latitude, location.Longitude, TransferMarkerType.User);
            }
        }
        
        /// <summary>
        /// Ignored while another dialog is open, so repeated taps cannot stack dialogs. It passes
        /// the current update collection under the "TransferUpdates" key.
        /// </summary>
        private async void viewTransferUpdatesAction()
        {
            if(DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;
            
            var navigationParameters = new DialogParameters
            {
                { "TransferUpdates", _transferUpdates }
            };
            
            LoggingManager.Current.AddActionBreadcrumb("Transfer Update List");
            await _dialogService.ShowDialogAsync("TransferUpdateListDialog", navigationParameters);
        }

        /// <summary>
        /// Switches to the pull-to-refresh state, refetches and returns to content. Existing pins
        /// are moved in place rather than rebuilt, because setMapMarker matches them by type.
        /// </summary>
        private async void refreshTripsAction()
        {
            ChangeContentStatus(LoadingStatus.PullToRefresh);
            
            await getTransferUpdates();
            
            ChangeContentStatus(LoadingStatus.ShowContent);
        }
        
        /// <summary>
        /// Below MinZoomLevel, each tap adds one; from there up it stops at MaxZoomLevel. Example:
        /// at 19 a tap gives 20, and a further tap does nothing.
        /// </summary>
        private void zoomInAction()
        {
            if (ZoomLevel < MinZoomLevel)
			{
				ZoomLevel += 1;			
			}
			else
			{
				if (ZoomLevel == MaxZoomLevel) return;

				ZoomLevel += 1;
			}
        }
        
        /// <summary>
        /// Steps down by one unless the level is already exactly MinZoomLevel.
        /// </summary>
        private void zoomOutAction()
        {
            if (ZoomLevel != MinZoomLevel)
                ZoomLevel -= 1;					
        }
        
        #region Private Methods
        /// <summary>
        /// Keeps at most one pin per marker type: the first call for a type builds the pin, and
        /// later calls move it. Either way the bounds are recomputed afterwards.
        /// </summary>
        private void setMapMarker(double latitude, double longitude, TransferMarkerType type) 
        {
            // Matching by type is what lets repeated fetches move the driver marker instead of
            // adding duplicates.
            var marker = CurrentPins.FirstOrDefault(x => x.Type == type);
            
            if (marker == null)
            {
                // Only pickup and drop-off get a visible label; the user and driver markers rely
                // on their icons.
                var title = type switch
                {
                    TransferMarkerType.User => "",
                    TransferMarkerType.Driver => "",
                    TransferMarkerType.Pickup => "Pick Up",
                    TransferMarkerType.DropOff => "Drop Off",
                    _ => "\uF2FD"
                };
                
                var primaryIcon = type switch
                {
                    TransferMarkerType.User => "\uF192",
                    TransferMarkerType.Driver => "\uF1BA",
                    TransferMarkerType.Pickup => "\uF3C5",
                    TransferMarkerType.DropOff => "\uF3C5",
                    _ => "\uF2FD"
                };
                
                var secondaryIcon = type switch
                {
                    TransferMarkerType.User => "\uDBFC\uDD92",
                    TransferMarkerType.Driver => "\uDBFC\uDDBA",
                    TransferMarkerType.Pickup => "\uDBFC\uDFC5",
                    TransferMarkerType.DropOff => "\uDBFC\uDFC5",
                    _ => "\uF2FD"
                };

                // The user's own position is drawn with the smaller icon size; every other type
                // uses the large one.
                var iconSize = type switch
                {
                    TransferMarkerType.User => SmallIconSize,
                    TransferMarkerType.Driver => DefaultIconSize,
                    TransferMarkerType.Pickup => DefaultIconSize,
                    TransferMarkerType.DropOff => DefaultIconSize,
                    _ => DefaultIconSize
                };

                var primaryColour = type switch
                {
                    TransferMarkerType.User => ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal"),
                    TransferMarkerType.Driver => ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal"),
                    TransferMarkerType.Pickup => ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal"),
                    TransferMarkerType.DropOff => ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal"),
                    _ => ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal")
                };

                // The secondary colour tells the marker groups apart: people (user, driver) in
                // blue, places (pickup, drop-off) in green.
                var secondaryColour = type switch
                {
                    TransferMarkerType.User => ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.BluePrimary"),
                    TransferMarkerType.Driver => ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.BluePrimary"),
                    TransferMarkerType.Pickup => ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.GreenPrimary"),
                    TransferMarkerType.DropOff => ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.GreenPrimary"),
                    _ => ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal")
                };

                // Coordinates are stored as invariant-culture strings so that
                // calculateMapBoundsAction can parse them back the same way whatever the device
                // locale; a comma decimal separator would otherwise break the round trip.
                var pin = new TransferMapMarker
                {
                    Type = type,
                    Label = title,
                    Longitude = longitude.ToString(CultureInfo.InvariantCulture),
                    Latitude = latitude.ToString(CultureInfo.InvariantCulture),
                    PrimaryIcon = primaryIcon,
                    SecondaryIcon = secondaryIcon,
                    IconSize = iconSize,
                    PrimaryColour = primaryColour,
                    SecondaryColour = secondaryColour,
                };
                
                CurrentPins.Add(pin);

                calculateMapBoundsAction();
            }
            else
            {
                // Only the position changes for an existing pin; its icons, label and colours keep
                // the values from creation.
                marker.Longitude = longitude.ToString(CultureInfo.InvariantCulture);
                marker.Latitude = latitude.ToString(CultureInfo.InvariantCulture);

                calculateMapBoundsAction();
            }
        }
        
        /// <summary>
        /// Also bound to a command. It clamps the zoom, then fits the bounds to every pin plus
        /// ViewFactor padding and centres the camera on those bounds. With no pins it only clamps.
        /// </summary>
        private void calculateMapBoundsAction()
        {
            // Clamps to 7..20; for example, the initial 0 becomes 7 on the first marker placement.
            if (ZoomLevel < MinZoomLevel)
            {
                ZoomLevel = MinZoomLevel;
            }

            if (ZoomLevel > MaxZoomLevel)
            {
                ZoomLevel = MaxZoomLevel;
            }

            var latLngBounds = new LatLngBounds();

            var marker = CurrentPins.FirstOrDefault();
            if (marker == null) return;
            
            // Parses the stored string coordinates back into numbers so the extent can be taken.
            var mapMarkers = CurrentPins.Select(x => new
            {
                Longitude = double.Parse(x.Longitude, NumberStyles.Any, CultureInfo.InvariantCulture),
                Latitude = double.Parse(x.Latitude, NumberStyles.Any, CultureInfo.InvariantCulture)
            }).ToList();
            
            var maximumLongitude = mapMarkers.Max(x => x.Longitude);
            var maximumLatitude = mapMarkers.Max(x => x.Latitude);
            var minimumLongitude = mapMarkers.Min(x => x.Longitude);
            var minimumLatitude = mapMarkers.Min(x => x.Latitude);

            var viewFactor = ViewFactor;

            // Example: pins at latitude 51 and 52, longitude -1 and 0, with ViewFactor 0.5, give
            // Northeast (52.5, 0.5) and Southwest (50.5, -1.5).
            latLngBounds.Northeast = new Position(maximumLatitude + viewFactor, maximumLongitude + viewFactor);
            latLngBounds.Southwest = new Position(minimumLatitude - viewFactor, minimumLongitude - viewFactor);
            CurrentMapBounds = latLngBounds;
            
            var maximumLon = latLngBounds.Northeast.Longitude;
            var maximumLat = latLngBounds.Northeast.Latitude;
            var minimumLon = latLngBounds.Southwest.Longitude;
            var minimumLat = latLngBounds.Southwest.Latitude;
            // Sum of the two corners; halved below, it gives the midpoint. With the example
            // corners the longitude is (0.5 + -1.5) / 2 = -0.5 and the latitude is (52.5 + 50.5) /
            // 2 = 51.5.
            var diffLon = maximumLon + minimumLon;
            var diffLat = maximumLat + minimumLat;
            var averageLon = diffLon / 2;
            var averageLat = diffLat / 2;

            // The point holds longitude as X and latitude as Y, so the example centres the camera
            // at X -0.5, Y 51.5.
            CurrentCameraPosition = new Point(averageLon, averageLat);
        }
        #endregion
    }
}
