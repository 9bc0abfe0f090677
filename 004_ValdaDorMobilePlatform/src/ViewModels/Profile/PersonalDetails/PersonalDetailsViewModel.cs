/*
 * Drives a profile screen where the user views and edits personal details, keeping every editable
 * value in a single UserProfileContext. When the view is created, the profile and the country list
 * are loaded into that context, and the loading status moves from Loading to ShowContent, or to
 * NoContent if either load fails with no cached data. The binding properties read and replace
 * fields of the context directly. The picker commands open dialogs and write the choice back into
 * the context. The save command validates the context, sends it to the repository and, on success,
 * navigates back.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;

using Syncfusion.SfCalendar.XForms;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.CalendarPicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails
{
    /// <summary>
    /// Personal Details View Model
    /// </summary>
    public class PersonalDetailsViewModel : ValdaDorViewModelBase
    {
        private readonly IMyProfileRepository _myProfileRepository;
        private readonly IPickerValueRepository _pickerValueRepository;
        private readonly ISearchMasterRepository _searchMasterRepository;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// The single source of state for the screen. It starts empty here, is filled by
        /// setupDefaultContext, is read and written by every binding property and picker action,
        /// and is passed whole to SaveUserProfile.
        /// </summary>
        private readonly UserProfileContext _context;

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonalDetailsViewModel"/> class.
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="pageDialogService"></param>
        /// <param name="myProfileRepository"></param>
        /// <param name="pickerValueRepository"></param>
        /// <param name="searchMasterRepository"></param>
        /// <param name="dialogService"></param>
        public PersonalDetailsViewModel(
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

            // The context exists before any data loads, so bindings resolve against an empty
            // context until setupDefaultContext calls SetProfile on it.
            _context = new UserProfileContext();

            SelectTitleClickCommand = new DelegateCommand(selectTitleAction);
            SelectGenderClickCommand = new DelegateCommand(selectGenderAction);
            SelectCountryClickCommand = new DelegateCommand(selectCountryAction);
            SelectDateOfBirthClickCommand = new DelegateCommand(selectDateOfBirthAction);
            SaveProfileClickCommand = new DelegateCommand(saveProfileAction);
        }

        /// <summary>
        /// Loads the profile when the view is created.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// Completes the load that viewSetup starts by pairing the profile with the option lists it
        /// needs. Title, gender and approval-limit lists are read synchronously. Only the countries
        /// come from an awaited repository call.
        /// </summary>
        private async Task setupDefaultContext(UserProfile profile)
        {
            List<Title> titles = _pickerValueRepository.GetTitleList();
            List<Gender> genders = _pickerValueRepository.GetGenderList();
            List<ApprovalLimit> approvalLimits = _pickerValueRepository.GetApprovalLimitList();

            var countriesResponse = await _searchMasterRepository.GetCountries(true);

            // A failed call that still has cached countries is allowed through silently and uses
            // the cached data. Only a failure with nothing cached stops the load.
            if (countriesResponse.HasFailed && !countriesResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Error),
                    countriesResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                // Returning here skips SetProfile, so the context stays empty. viewSetup checks
                // for NoContent so that it does not overwrite this status with ShowContent.
                ChangeContentStatus(LoadingStatus.NoContent);

                return;
            }

            _context.SetProfile(profile, titles, genders, approvalLimits, countriesResponse.Data);
        }

        /// <summary>
        /// Order matters: the profile is fetched first because setupDefaultContext needs its data.
        /// The status is then settled last, once both loads have finished.
        /// </summary>
        private async Task viewSetup()
        {
            SetPageTitle();
            ChangeContentStatus(LoadingStatus.Loading);

            var response = await _myProfileRepository.GetUserProfile(false);

            // With no cached copy there is nothing to show, so the page ends in NoContent and the
            // country lookup is never made.
            if (response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.NoContent);

                return;
            }

            // A failure that still returned cached data continues with that data, but the user is
            // warned first with the softer Oops title.
            if (response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Oops),
                    response.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // This runs only after any warning alert is closed, because the alert is awaited. Its
            // own failure path sets NoContent, which then stays.
            await setupDefaultContext(response.Data);

            // Without this check, a country-load failure would be hidden behind ShowContent over
            // an empty context.
            if (CurrentStatus != LoadingStatus.NoContent)
                ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// Sets the title of the page.
        /// </summary>
        /// <param name="pageTitle"></param>
        public override void SetPageTitle(string pageTitle = "")
        {
            // Both null and "" fall back to the default title, so the base method's optional empty
            // argument always produces "Personal Details".
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Personal Details";
                return;
            }
            PageTitle = pageTitle;
        }


        #region --- BINDING PROPERTIES ---

        /// <summary>
        /// Each binding property passes the context's field by reference to SetProperty, so these
        /// context members must be fields and not properties. The setter replaces the whole
        /// ValidatableObject wrapper. The picker actions below assign only .Value on the existing
        /// wrapper, which does not go through this setter.
        /// </summary>
        public ValidatableObject<Title> Title
        {
            get => _context.Title;
            set => SetProperty(ref _context.Title, value);
        }

        public ValidatableObject<string> FirstName
        {
            get => _context.FirstName;
            set => SetProperty(ref _context.FirstName, value);
        }

        public ValidatableObject<string> Nickname
        {
            get => _context.Nickname;
            set => SetProperty(ref _context.Nickname, value);
        }

        public ValidatableObject<string> LastName
        {
            get => _context.LastName;
            set => SetProperty(ref _context.LastName, value);
        }

        public ValidatableObject<Gender> Gender
        {
            get => _context.Gender;
            set => SetProperty(ref _context.Gender, value);
        }

        /// <summary>
        /// IsSaCitizen, IdNumber and Country are all held in the context. How they depend on each
        /// other during validation is decided by ValidatePersonalDetails, not here.
        /// </summary>
        public ValidatableObject<bool> IsSaCitizen
        {
            get => _context.IsSaCitizen;
            set => SetProperty(ref _context.IsSaCitizen, value);
        }

        public ValidatableObject<string> IdNumber
        {
            get => _context.IdNumber;
            set => SetProperty(ref _context.IdNumber, value);
        }

        public ValidatableObject<MasterCountry> Country
        {
            get => _context.Country;
            set => SetProperty(ref _context.Country, value);
        }

        public ValidatableObject<DateTime?> DateOfBirth
        {
            get => _context.DateOfBirth;
            set => SetProperty(ref _context.DateOfBirth, value);
        }

        public ValidatableObject<bool> SendSms
        {
            get => _context.SendSms;
            set => SetProperty(ref _context.SendSms, value);
        }

        public ValidatableObject<bool> IsVerified
        {
            get => _context.IsVerified;
            set => SetProperty(ref _context.IsVerified, value);
        }

        #endregion

        #region --- COMMANDS ---

        public DelegateCommand SelectTitleClickCommand { get; }

        public DelegateCommand SelectGenderClickCommand { get; }

        public DelegateCommand SelectCountryClickCommand { get; }

        public DelegateCommand SelectDateOfBirthClickCommand { get; }

        public DelegateCommand SaveProfileClickCommand { get; }

        #endregion

        #region --- COMMAND FUNCTIONS ---

        /// <summary>
        /// The method is async void because it is bound as a DelegateCommand handler, so any
        /// exception after the first await is not returned to a caller. The dialog-open guard stops
        /// a second tap from stacking another picker over one that is already showing.
        /// </summary>
        private async void selectTitleAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions", new PickerOptionBase
                    {
                        ItemType = ValuePickerItemType.Title
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");

            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            // A dismissed dialog, or one that returns no result under this key, leaves the current
            // title unchanged. The type check also ignores results of any other type.
            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // If the result's Value is null or not a Title, an empty Title is stored instead
                // of null, so the field is never set to null from here.
                Title.Value = pickerResult.Value as Title ?? new Title();
            }
        }

        /// <summary>
        /// This follows the same flow as the title picker, but opens the plain ValuePickerDialog,
        /// not the grouped one, with the Gender item type.
        /// </summary>
        private async void selectGenderAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions", new PickerOptionBase
                    {
                        ItemType = ValuePickerItemType.Gender
                    }
                }
            }; 

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");

            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // As with the title, a missing or mismatched value becomes an empty Gender instead
                // of null.
                Gender.Value = pickerResult.Value as Gender ?? new Gender();
            }
        }

        /// <summary>
        /// Countries are shown through the same ValuePickerDialog. The MasterCountry item type
        /// decides which list the dialog shows.
        /// </summary>
        private async void selectCountryAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions", new PickerOptionBase
                    {
                        ItemType = ValuePickerItemType.MasterCountry
                    }
                }
            }; 

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");

            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // An empty MasterCountry replaces a missing or mismatched result, so later code
                // always sees a non-null Country.Value after a selection.
                Country.Value = pickerResult.Value as MasterCountry ?? new MasterCountry();
            }
        }

        /// <summary>
        /// The calendar opens at the stored date of birth. It allows only one date, between 130
        /// years before now and now, so a future date or one more than 130 years back cannot be
        /// picked.
        /// </summary>
        private async void selectDateOfBirthAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters
            {
                {
                    "CalendarOptions", new CalendarPickerOptions
                    {
                        SelectedDate = DateOfBirth.Value,
                        MaximumDate = DateTime.Now,
                        MinimumDate = DateTime.Now.AddYears(-130),
                        SelectionMode = SelectionMode.SingleSelection
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Calendar Picker");

            var result = await _dialogService.ShowDialogAsync("CalendarPickerDialog", dialogParameters);

            // Only a result under the calendar key, of type CalendarPickerResult, replaces the
            // date. Cancelling keeps the previous value.
            if (result.Parameters.ContainsKey("SelectedCalendarResult") &&
                result.Parameters["SelectedCalendarResult"] is CalendarPickerResult calendarResult)
            {
                // SelectedDate is assigned as returned, with no fallback like the ones the value
                // pickers use.
                DateOfBirth.Value = calendarResult.SelectedDate;
            }
        }

        /// <summary>
        /// Validation runs before any status change, so an invalid form stays editable. The outcome
        /// is shown by the context's ValidatableObject state, not by a dialog here.
        /// </summary>
        private async void saveProfileAction()
        {
            if(!_context.ValidatePersonalDetails())
                return;

            ChangeContentStatus(LoadingStatus.Loading);

            var saveResponse = await _myProfileRepository.SaveUserProfile(_context);

            // On failure the page returns to ShowContent with the user's edits still in the
            // context, so the save can be retried.
            if (saveResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Error),
                    saveResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.ShowContent);

                return;
            }

            // The analytics event is logged only after a successful save, before the confirmation
            // is shown.
            LogAnalyticsEvent("Profile-PersonalDetails-Save");

            // The success alert is awaited, so navigation back waits until the user closes it.
            await PageDialogService.DisplayAlertAsync(
                LocalizationHelper.Localize(LocalizationKey.Success),
                LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully),
                LocalizationHelper.Localize(LocalizationKey.System_Ok));

            ChangeContentStatus(LoadingStatus.ShowContent);

            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Saved Profile");
            
            await NavigationService.GoBackAsync();
        }
        #endregion
    }
}
