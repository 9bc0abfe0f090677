/*
 * Loads a user's additional profile and shows its travel preferences: the meal, seat, departure
 * airport and comment fields. It also saves them back. Every bound field lives in one
 * UserProfileAdditionalContext. OnViewCreated runs viewSetup, which fetches the profile and passes
 * it to setupDefaultContext to load the lookup lists and fill the context. The page shows content
 * only if that step reaches its end and sets _contextReady. Picker commands open Prism dialogs and
 * write the chosen item into the matching field's Value, and the save command validates the
 * context, posts it, confirms, then navigates back.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails
{
    public class TravelPreferencesViewModel : ValdaDorViewModelBase
    {
        private readonly IMyProfileRepository _myProfileRepository;
        private readonly IPickerValueRepository _pickerValueRepository;
        private readonly ISearchMasterRepository _searchMasterRepository;
        private readonly ITravelRepository _travelRepository;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Holds every editable field; the bound properties below pass its members to SetProperty
        /// by ref, so the context is the single store for these values.
        /// </summary>
        private readonly UserProfileAdditionalContext _context;
        /// <summary>
        /// Set to true only at the end of setupDefaultContext and not reset anywhere in this class;
        /// viewSetup reads it to tell a finished load from an early return.
        /// </summary>
        private bool _contextReady;

        public TravelPreferencesViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IMyProfileRepository myProfileRepository,
            IPickerValueRepository pickerValueRepository,
            ISearchMasterRepository searchMasterRepository,
            ITravelRepository travelRepository,
            IDialogService dialogService)
            : base(navigationService, pageDialogService)
        {
            _myProfileRepository = myProfileRepository;
            _pickerValueRepository = pickerValueRepository;
            _searchMasterRepository = searchMasterRepository;
            _travelRepository = travelRepository;
            _dialogService = dialogService;

            // Created up front so the bound properties have an object to read before the profile
            // arrives; SetProfile fills it later.
            _context = new UserProfileAdditionalContext();
            // Starts empty so the airport picker, which builds a new collection from this one,
            // still has a list if it opens before the load finishes.
            DefaultAirports = new ObservableCollection<MasterLocation>();

            // Each command gets its own handler; the three picker handlers guard against stacking
            // dialogs, while the save handler relies on context validation.
            SelectMealClickCommand = new DelegateCommand(selectMealAction);
            SelectSeatClickCommand = new DelegateCommand(selectSeatAction);
            SelectAirportClickCommand = new DelegateCommand(selectAirportAction);
            SaveProfileClickCommand = new DelegateCommand(saveProfileAction);
        }

        /// <summary>
        /// Starts the full load sequence once the view has been created.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// Builds the context from the profile plus lookup data. A meal failure with no cache, or
        /// any default-airport failure, shows an alert, sets NoContent and returns before
        /// _contextReady is set. A failed airport search only shows an alert, and the load
        /// continues without a resolved departure airport.
        /// </summary>
        private async Task setupDefaultContext(UserProfileAdditional additionalProfile)
        {
            // Seat and time lists come back synchronously from the picker repository, unlike the
            // awaited meal and airport calls.
            var seats = _pickerValueRepository.GetSeatList();
            var times = _pickerValueRepository.GetTimeList();
            var mealResponse = await _searchMasterRepository.GetMeals(true);
            // A failed meal call still continues when cached data came back; only a failure
            // without a cache stops the load.
            if (mealResponse != null && mealResponse.HasFailed && !mealResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(
                    title: LocalizationHelper.Localize(LocalizationKey.UnableToLoadTitle),
                    message: mealResponse.UserMessage,
                    cancelButton: LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            var defaultAirportsResponse = await _travelRepository.GetDefaultAirports();
            // No cache allowance here, unlike the meal and profile checks: any failure stops the
            // load.
            if (defaultAirportsResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(
                    title: LocalizationHelper.Localize(LocalizationKey.FlightErrorTitle),
                    message: defaultAirportsResponse.UserMessage,
                    cancelButton: LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // Assigns a new collection instead of filling the old one; selectAirportAction copies
            // whichever instance is current when the picker opens.
            DefaultAirports = new ObservableCollection<MasterLocation>(defaultAirportsResponse.Data);

            // Searches by the stored departure code so the full location object can be resolved
            // from it.
            var searchAirportsResult = await _travelRepository.SearchAirports(additionalProfile.DepartureAirport);
            if (searchAirportsResult.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(
                    title: LocalizationHelper.Localize(LocalizationKey.FlightErrorTitle),
                    message: searchAirportsResult.UserMessage,
                    cancelButton: LocalizationHelper.Localize(LocalizationKey.System_Ok));
            }
            // Keeps only an entry whose code equals the stored code and whose type is Airport,
            // dropping other location types the search returns. Data?. yields null when the search
            // returned no data, so the preferred airport is then null.
            var preferredDepartureAirport = searchAirportsResult.Data?.Where(x => x.Code == additionalProfile.DepartureAirport && x.Type == Models.Enums.LocationType.Airport).FirstOrDefault();

            // The resolved airport passed here may be null when the search failed or found no
            // exact match.
            _context.SetProfile(additionalProfile, seats, mealResponse.Data, times, preferredDepartureAirport);
            _contextReady = true;
        }

        /// <summary>
        /// Sets the title and Loading status, then fetches the profile; the final status depends on
        /// which step ended the sequence.
        /// </summary>
        private async Task viewSetup()
        {
            SetPageTitle();
            ChangeContentStatus(LoadingStatus.Loading);
            var profileResponse = await _myProfileRepository.GetUserProfileAdditional();
            // Failure with no cached profile stops here with NoContent; failure with a cache only
            // warns below and continues with the cached data.
            if (profileResponse != null && profileResponse.HasFailed && !profileResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(
                    title: LocalizationHelper.Localize(LocalizationKey.UnableToLoadTitle),
                    message: profileResponse.UserMessage,
                    cancelButton: LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }
            if (profileResponse != null && profileResponse.HasFailed && profileResponse.HasCachedData)
                await PageDialogService.DisplayAlertAsync(
                            title: LocalizationHelper.Localize(LocalizationKey.FlightErrorTitle),
                            message: profileResponse.UserMessage,
                            cancelButton: LocalizationHelper.Localize(LocalizationKey.System_Ok));
            // Data here is either a fresh profile or the cached one from a failed call.
            await setupDefaultContext(profileResponse.Data);
            // When setupDefaultContext returned early after setting NoContent, that status remains.
            if (!_contextReady)
                return;
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        public override void SetPageTitle(string pageTitle = "")
        {
            // A null or empty argument falls back to the fixed English title rather than a
            // localized string.
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Travel Preferences";
            }
            else PageTitle = pageTitle;
        }

        /// <summary>
        /// Private, so the view cannot bind to it; it only seeds the airport picker's default list.
        /// </summary>
        private ObservableCollection<MasterLocation> DefaultAirports { get; set; }
        /// <summary>
        /// Each bound property forwards to a field of _context, and SetProperty writes straight
        /// into that field through the ref.
        /// </summary>
        public ValidatableObject<string> GeneralTravelerComments
        {
            get => _context.GeneralTravelerComments;
            set => SetProperty(ref _context.GeneralTravelerComments, value);
        }
        public ValidatableObject<MasterMeal> TravelMeal
        {
            get => _context.TravelMeal;
            set => SetProperty(ref _context.TravelMeal, value);
        }
        public ValidatableObject<Seat> TravelSeating

        {
            get => _context.TravelSeating;
            set => SetProperty(ref _context.TravelSeating, value);
        }
        public ValidatableObject<MasterLocation> DepartureAirport
        {
            get => _context.DepartureAirport;
            set => SetProperty(ref _context.DepartureAirport, value);
        }

        public DelegateCommand SelectMealClickCommand { get; }
        public DelegateCommand SelectSeatClickCommand { get; }
        public DelegateCommand SelectAirportClickCommand { get; }
        public DelegateCommand SaveProfileClickCommand { get; }

        /// <summary>
        /// Opens the grouped picker for meals; closing it without a selection leaves TravelMeal
        /// unchanged.
        /// </summary>
        private async void selectMealAction()
        {
            // Stops a second dialog from opening when the button is tapped while one is already
            // showing.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) 
                return;

            var dialogParameters = new DialogParameters
            { {"PickerOptions", new PickerOptionBase
            {
               ItemType = ValuePickerItemType.MasterMeal
            }
            } };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            // The key is checked before indexing, and the is-pattern also rejects a null or
            // non-PickerResult entry.
            if (result.Parameters.ContainsKey("SelectedPickerResult")
                 && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // Sets Value on the existing ValidatableObject instead of replacing it; a value
                // that is not a MasterMeal becomes null through the as cast.
                TravelMeal.Value = pickerResult.Value as MasterMeal;
            }
        }
        private async void selectSeatAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) 
                return;

            var dialogParameters = new DialogParameters
            { {"PickerOptions", new PickerOptionBase
            {
               ItemType = ValuePickerItemType.Seat
            }
            } };

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult")
                 && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // A value that is not a Seat becomes an empty Seat instead of null, unlike the
                // meal picker.
                TravelSeating.Value = pickerResult.Value as Seat ?? new Seat();
            }
        }

        private async void selectAirportAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) 
                return;

            // Single-select airport picker that starts from the default airports instead of an
            // empty search.
            var dialogParameters = new DialogParameters
            { {"PickerOptions", new PickerOptionBase
            {
               ItemType = ValuePickerItemType.Airports,
               IsMultiSelect = false,
               UseDefaultList = true,                
               DefaultList = new ObservableCollection<IPickerValue>(DefaultAirports)
            }
            } };

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");
            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);

            // Also requires the value to be a MasterLocation; a null or other result leaves the
            // departure airport unchanged.
            if (result.Parameters.ContainsKey("SelectedPickerResult")
                && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult
                && pickerResult?.Value is MasterLocation location)
            {
                DepartureAirport.Value = location;
            }
        }

        private async void saveProfileAction()
        {
            // Returns before any status change when validation fails, so the page stays exactly as
            // it was.
            if (!_context.ValidateTravelPreferences()) return;

            ChangeContentStatus(LoadingStatus.Loading);
            var saveProfileResponse = await _myProfileRepository.SaveUserProfileAdditional(_context);

            // On failure the content is shown again so the user stays on the page and can retry.
            if (saveProfileResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(
                    title: LocalizationHelper.Localize(LocalizationKey.UnableToLoadTitle),
                    message: saveProfileResponse.UserMessage,
                    cancelButton: LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            // Logged only after a successful save.
            LogAnalyticsEvent("Profile-TravelPreferences-Save");
            await PageDialogService.DisplayAlertAsync(
                    title: LocalizationHelper.Localize(LocalizationKey.Information),
                    message: LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully),
                    cancelButton: LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // Content is restored only after the user dismisses the confirmation, then the page
            // navigates back.
            ChangeContentStatus(LoadingStatus.ShowContent);
            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Saved Profile");
            await NavigationService.GoBackAsync();
        }
    }
}
