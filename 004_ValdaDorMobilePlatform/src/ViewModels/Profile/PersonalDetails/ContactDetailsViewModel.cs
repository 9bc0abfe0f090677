/*
 * Loads the signed-in user's contact details and friendly-hours settings into two editable
 * contexts, binds them to the page, and saves both back. OnViewCreated runs viewSetup, which
 * fetches the profile and then the additional profile. It then hands both to setupDefaultContext,
 * which fetches countries and meals and fills the contexts. Every bound property reads and writes
 * a field of one of the two contexts. The two picker commands change a ValidatableObject in place.
 * Saving validates both contexts, saves the profile before the additional profile, and then
 * navigates back.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.General;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Localization;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails
{
    public class ContactDetailsViewModel : ValdaDorViewModelBase
    {
        private readonly IMyProfileRepository _myProfileRepository;
        private readonly IPickerValueRepository _pickerValueRepository;
        private readonly ISearchMasterRepository _searchMasterRepository;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// The two contexts hold all editable state. Nothing else keeps a copy, so the bound
        /// properties and the save calls see the same objects.
        /// </summary>
        private readonly UserProfileContext _profileContext;
        private readonly UserProfileAdditionalContext _profileAdditionalContext;        

        public ContactDetailsViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IMyProfileRepository myProfileRepository,
            IPickerValueRepository pickerValueRepository,
            ISearchMasterRepository searchMasterRepository,
            IDialogService dialogService)
            : base(navigationService, pageDialogService)
        {
            _myProfileRepository = myProfileRepository;
            _pickerValueRepository = pickerValueRepository;
            _searchMasterRepository = searchMasterRepository;
            _dialogService = dialogService;
            // Both contexts start empty for each view model and are only filled once
            // setupDefaultContext gets past its failure checks.
            _profileContext = new UserProfileContext();
            _profileAdditionalContext = new UserProfileAdditionalContext();           

            // Each command takes the ValidatableObject to edit as its parameter. So one handler
            // serves both the start and end times, and another serves both the mobile and work
            // countries.
            SelectTimeClickCommand = new DelegateCommand<ValidatableObject<Time>>(selectTimeAction);
            SelectCountryClickCommand = new DelegateCommand<ValidatableObject<MasterCountry>>(selectCountryAction);
            SaveProfileClickCommand = new DelegateCommand(saveProfileAction);
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// Fetches the lookup data the contexts need, then fills them. If countries or meals failed
        /// with no cache to fall back on, it alerts, sets NoContent and returns with the contexts
        /// unfilled. viewSetup relies on that status to avoid switching to ShowContent.
        /// </summary>
        private async Task setupDefaultContext(Models.DataModels.Profile.UserProfile profile, Models.DataModels.Profile.UserProfileAdditional additionalProfile)
        {
            // The five picker lists are read synchronously. Countries and meals are then two
            // awaited calls made one after the other, so a slow countries call delays the meals
            // call.
            var titles = _pickerValueRepository.GetTitleList();
            var genders = _pickerValueRepository.GetGenderList();
            var approvalLimits = _pickerValueRepository.GetApprovalLimitList();
            var seats = _pickerValueRepository.GetSeatList();
            var times = _pickerValueRepository.GetTimeList();
            var countriesResponse = await _searchMasterRepository.GetCountries();
            var mealResponse = await _searchMasterRepository.GetMeals();

            // Check if user has successfully made it passed the first api call
            if (countriesResponse != null)
                if (countriesResponse.HasFailed && !countriesResponse.HasCachedData)
                {
                    // This branch is reached only when the call failed and there is no cached
                    // data. A failed call that still has cached data passes through, and its
                    // cached Data is used below.
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline),
                    countriesResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.NoContent);
                    return;
                }

            // Check if user has successfully made it passed the second api call
            if (mealResponse != null)
                if (mealResponse.HasFailed && !mealResponse.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline),
                    mealResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.NoContent);
                    return;
                }

            // Countries are passed in so the mobile and work country selections can be matched
            // against the master list.
            _profileContext.SetProfile(profile, titles, genders, approvalLimits, countriesResponse.Data);

            // The departure airport is known only by its code here, so it is wrapped in a
            // MasterLocation with just Code set.
            _profileAdditionalContext.SetProfile(additionalProfile, seats, mealResponse.Data, times, new MasterLocation { Code = additionalProfile.DepartureAirport });
        }

        /// <summary>
        /// Each of the two profile responses goes through two checks. A failure with no cache stops
        /// the load with NoContent. A failure with a cache only warns, and the cached data is still
        /// used. The additional profile is fetched only after the profile passes its first check.
        /// </summary>
        private async Task viewSetup()
        {
            SetPageTitle();
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.Loading);

            var profileResponse = await _myProfileRepository.GetUserProfile(false);

            if (profileResponse != null)
                if (profileResponse.HasFailed && !profileResponse.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline),
                    profileResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.NoContent);
                    return;
                }

            // This warning does not return, so loading continues with the cached profile data.
            if (profileResponse != null)
                if (profileResponse.HasFailed && profileResponse.HasCachedData)
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline),
                    profileResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
            
            // The additional profile is requested only after the main profile has loaded or fallen
            // back to its cache.
            var additionalResponse = await _myProfileRepository.GetUserProfileAdditional();

            if (additionalResponse != null)
                if (additionalResponse.HasFailed && !additionalResponse.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline),
                    additionalResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.NoContent);
                    return;
                }

            if (additionalResponse != null)
                if (additionalResponse.HasFailed && additionalResponse.HasCachedData)
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline),
                    additionalResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // Setup view defaults with context
            await setupDefaultContext(profileResponse.Data, additionalResponse.Data);

            // The content is shown unless setupDefaultContext returned early and set NoContent.
            if (CurrentStatus != Base.ViewModel.Enums.LoadingStatus.NoContent)
                ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
        }

        /// <summary>
        /// With no argument, or with null or an empty string, the title falls back to the default.
        /// For example, SetPageTitle() gives "Contact Details" and SetPageTitle("X") gives "X".
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Contact Details";
                return;
            }

            PageTitle = pageTitle;
        }

        #region Properties
        
        /// <summary>
        /// Each setter passes a ref to the context's own field, so SetProperty replaces the object
        /// stored in the context and raises change notification. Taking a ref means these context
        /// members must be fields, not properties.
        /// </summary>
        public ValidatableObject<bool> IsVerified
        {
            get { return _profileContext.IsVerified; }
            set { SetProperty(ref _profileContext.IsVerified, value); }
        }

        public ValidatableObject<string> Email
        {
            get { return _profileContext.EmailAddress; }
            set { SetProperty(ref _profileContext.EmailAddress, value); }
        }
        public ValidatableObject<string> EmailAddressCc
        {
            get { return _profileContext.EmailAddressCc; }
            set { SetProperty(ref _profileContext.EmailAddressCc, value); }
        }
        public ValidatableObject<MasterCountry> MobileCountry
        {
            get { return _profileContext.MobileCountry; }
            set { SetProperty(ref _profileContext.MobileCountry, value); }
        }
        public ValidatableObject<string> MobileNumber
        {
            get { return _profileContext.MobileNumber; }
            set { SetProperty(ref _profileContext.MobileNumber, value); }
        }
        public ValidatableObject<MasterCountry> WorkCountry
        {
            get { return _profileContext.WorkCountry; }
            set { SetProperty(ref _profileContext.WorkCountry, value); }
        }
        public ValidatableObject<string> WorkNumber
        {
            get { return _profileContext.WorkNumber; }
            set { SetProperty(ref _profileContext.WorkNumber, value); }
        }

        /// <summary>
        /// The friendly-hours values live in the additional context, so they are saved by
        /// SaveUserProfileAdditional rather than SaveUserProfile.
        /// </summary>
        public ValidatableObject<bool> FriendlyHoursSms
        {
            get { return _profileAdditionalContext.FriendlyHoursSms; }
            set { SetProperty(ref _profileAdditionalContext.FriendlyHoursSms, value); }
        }
        public ValidatableObject<bool> FriendlyHoursEmail
        {
            get { return _profileAdditionalContext.FriendlyHoursEmail; }
            set { SetProperty(ref _profileAdditionalContext.FriendlyHoursEmail, value); }
        }
        public ValidatableObject<Time> FriendlyHoursStart
        {
            get { return _profileAdditionalContext.FriendlyHoursStart; }
            set { SetProperty(ref _profileAdditionalContext.FriendlyHoursStart, value); }
        }
        public ValidatableObject<Time> FriendlyHoursEnd
        {
            get { return _profileAdditionalContext.FriendlyHoursEnd; }
            set { SetProperty(ref _profileAdditionalContext.FriendlyHoursEnd, value); }
        }

        #endregion

        #region Commands

        public DelegateCommand<ValidatableObject<Time>> SelectTimeClickCommand { get; }
        public DelegateCommand<ValidatableObject<MasterCountry>> SelectCountryClickCommand { get; }       
        public DelegateCommand SaveProfileClickCommand { get; }

        #endregion

        #region Methods

        /// <summary>
        /// This is async void because it runs as a command handler. Exceptions here are not
        /// observed by any caller.
        /// </summary>
        private async void selectTimeAction(ValidatableObject<Time> valObject)

        {
            // Returns at once if another dialog is already showing, so repeated taps do not stack
            // pickers.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            if (valObject == null) return;

            var dialogParameters = new DialogParameters()
            {
                { "PickerOptions", new Models.PlatformModels.Picker.ValuePicker.PickerOptions.PickerOptionBase() { ItemType = ValuePickerItemType.Time } },
            };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            // If the dialog closes without a SelectedPickerResult, for example on cancel, or if
            // that entry holds something other than a PickerResult, the value is left unchanged.
            if (result.Parameters.ContainsKey("SelectedPickerResult") && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // The result is written into the passed object itself rather than through a
                // property setter. A result whose Value is not a Time becomes a new, default Time.
                valObject.Value = pickerResult.Value as Time ?? new Time();
                
            }
        }

        /// <summary>
        /// Mirrors selectTimeAction, but opens the picker in MasterCountry mode for the mobile or
        /// work country object it is given.
        /// </summary>
        private async void selectCountryAction(ValidatableObject<MasterCountry> valObject)
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            if (valObject == null) return;

            var dialogParameters = new DialogParameters()
                    {
                        { "PickerOptions", new Models.PlatformModels.Picker.ValuePicker.PickerOptions.PickerOptionBase() { ItemType = ValuePickerItemType.MasterCountry } },
                    };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // A picked value that is not a MasterCountry becomes a new, empty MasterCountry,
                // not null.
                valObject.Value = pickerResult.Value as MasterCountry ?? new MasterCountry();
                
            }
        }

        /// <summary>
        /// Validation short-circuits. If the contact details are invalid, the friendly hours are
        /// not validated and nothing is sent. The two saves run in order, and the second runs only
        /// if the first succeeded.
        /// </summary>
        private async void saveProfileAction()
        {
            // Validate Profile
            if (!_profileContext.ValidateContactDetails()) return;

            // Validate Additional Profile
            if (!_profileAdditionalContext.ValidateFriendlyHours()) return;

            // The loading state covers both network calls. Every exit below returns the page to
            // ShowContent.
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.Loading);

            var saveProfileResponse = await _myProfileRepository.SaveUserProfile(_profileContext);

            // On failure the page goes back to ShowContent with the user's edits still in the
            // contexts, so saving can be tried again. The additional profile is not attempted.
            if (saveProfileResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline),
                    saveProfileResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
                return;
            }

            var saveAdditionalResponse = await _myProfileRepository.SaveUserProfileAdditional(_profileAdditionalContext);

            // When this fails, the main profile has already been saved by the call above. Only the
            // friendly-hours part is left unsaved.
            if (saveAdditionalResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline),
                    saveAdditionalResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
                return;
            }

            // The analytics event is logged only after both saves succeed.
            LogAnalyticsEvent("Profile-ContactDetails-Save");

            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Update_Profile),
                LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully),
                LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // Content is shown again before navigating back, so the page is not left in the
            // loading state.
            ChangeContentStatus(Base.ViewModel.Enums.LoadingStatus.ShowContent);
            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Saved Profile");
            await NavigationService.GoBackAsync();
        }
        #endregion

    }
}
