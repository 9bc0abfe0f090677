/*
 * Loads the user's company profile, resolves its business unit, cost center and delegate user into
 * an editable context, and saves out-of-office delegation settings. On view creation viewSetup
 * fetches the profile and then setupDefaultContext runs each lookup in turn; ShowContent is set
 * only if all of them succeed. The user then picks a delegate and a date range through Prism
 * dialogs, which write into the context's validatable fields. Saving validates the context, sends
 * it whole to the profile repository, and navigates back after a success alert.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.CalendarPicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.ViewModels.OutOfOffice
{
    public class OutOfOfficeViewModel : ValdaDorViewModelBase
    {
        private readonly IMyProfileRepository _myProfileRepository;
        private readonly ISearchCompanyRepository _searchCompanyRepository;
        private readonly ISearchUserRepository _searchUserRepository;

        /// <summary>
        /// Opens the value picker and calendar picker dialogs.
        /// </summary>
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Set only after every lookup in setupDefaultContext succeeds; viewSetup checks it before
        /// showing content.
        /// </summary>
        private bool _profileLoaded;

        #region Context Properties

        /// <summary>
        /// Holds the validatable fields the properties below expose by ref, and is passed as a
        /// whole to the save call.
        /// </summary>
        private readonly UserCompanyProfileContext _context;

        public ValidatableObject<bool> DelegationOn
        {
            get => _context.DelegationOn;
            set => SetProperty(ref _context.DelegationOn, value);
        }

        /// <summary>
        /// Backed by the context field named DelegateUserId, though it holds a full
        /// UserBasicDetail.
        /// </summary>
        public ValidatableObject<UserBasicDetail> DelegateUser
        {
            get => _context.DelegateUserId;
            set => SetProperty(ref _context.DelegateUserId, value);
        }

        public ValidatableObject<DateTime?> DelegationStartDate
        {
            get => _context.DelegationStartDate;
            set => SetProperty(ref _context.DelegationStartDate, value);
        }

        public ValidatableObject<DateTime?> DelegationEndDate
        {
            get => _context.DelegationEndDate;
            set => SetProperty(ref _context.DelegationEndDate, value);
        }

        #endregion Properties

        #region Commands

        public DelegateCommand SelectDelegateUserClickCommand { get; }
        public DelegateCommand<string> SelectDateClickCommand { get; }

        public DelegateCommand SaveProfileClickCommand { get; }

        #endregion Commands

        public OutOfOfficeViewModel(INavigationService navigationService, IPageDialogService pageDialogService,
            IMyProfileRepository myProfileRepository, ISearchCompanyRepository searchCompanyRepository,
            ISearchUserRepository searchUserRepository, IDialogService dialogService)
            : base(navigationService, pageDialogService)
        {
            _myProfileRepository = myProfileRepository;
            _searchCompanyRepository = searchCompanyRepository;
            _searchUserRepository = searchUserRepository;
            _dialogService = dialogService;

            _context = new UserCompanyProfileContext();

            SelectDelegateUserClickCommand = new DelegateCommand(selectDelegateUserAction);
            // The action does not read its string argument; one range dialog sets both start and
            // end dates.
            SelectDateClickCommand = new DelegateCommand<string>(selectDateOfBirthAction);
            SaveProfileClickCommand = new DelegateCommand(saveProfileAction);
        }

        #region View Life Cycle

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        #endregion View Life Cycle

        #region Data

        /// <summary>
        /// Builds the initial context for the view model
        /// </summary>
        /// <returns></returns>
        private async Task setupDefaultContext(UserProfileCompany profile)
        {
            //Bunits
            var businessUnitResponse = await _searchCompanyRepository.SearchBusinessUnits(0, profile.BUnitName);

            if (businessUnitResponse.HasFailed && !businessUnitResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    businessUnitResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                // Each early return leaves the context without a profile, so viewSetup does not set
                // ShowContent once this method returns.
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // Searches within the profile's business unit, using 0 when it has none, limited to 50
            // active cost centers.
            var costCenterResponse = await _searchCompanyRepository.SearchCostCenters(0, profile.BUnitId ?? 0,
                profile.CostCenterName, ActiveType.Active, RowLimitType.RowLimit50);

            // A failed lookup that still has cached data carries on silently with that cache, with
            // no information alert.
            if (costCenterResponse.HasFailed && !costCenterResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    costCenterResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            Result<UserBasicDetail> userResponse = null;

            // With no delegate set, userResponse stays null and SetProfile receives null for the
            // user.
            if (profile.DelegateUserId != null)
            {
                userResponse = await _searchUserRepository.SearchUserById(profile.DelegateUserId.Value);

                if (userResponse.HasFailed && !userResponse.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                        userResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.NoContent);
                    return;
                }
            }

            // Receives whole search results alongside the profile; how they are matched to it is
            // decided inside SetProfile.
            _context.SetProfile(profile, businessUnitResponse.Data,
                costCenterResponse.Data, userResponse?.Data);
            _profileLoaded = true;
        }


        /// <summary>
        /// Sets up the view and loads the user's company profile
        /// </summary>
        /// <returns></returns>
        private async Task viewSetup()
        {
            // An empty string makes SetPageTitle fall back to its fixed title.
            SetPageTitle(string.Empty);

            ChangeContentStatus(LoadingStatus.Loading);

            //Gets the user's profile
            var profileResponse = await _myProfileRepository.GetUserCompanyProfile(false);

            if (profileResponse.HasFailed && !profileResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    profileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // With cached data the user is informed, and setup continues on the cached profile.
            if (profileResponse.HasFailed && profileResponse.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Information),
                    profileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            //Builds context
            await setupDefaultContext(profileResponse.Data);

            // If a lookup failed, that method already set NoContent, so nothing more is done here.
            if (_profileLoaded)
                ChangeContentStatus(LoadingStatus.ShowContent);
        }

        #endregion

        #region Page

        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Out of Office";
            }
            else
                PageTitle = pageTitle;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Command Action - Select Delegate User
        /// </summary>
        private async void selectDelegateUserAction()
        {
            // Returns without doing anything while another dialog is open, so pickers do not
            // stack.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions", new UserInCompanyByTypeOptions
                    {
                        ItemType = ValuePickerItemType.UserInCompanyByType,
                        UserTypes = UserTypes.Employee | UserTypes.External
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");

            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            // A cancelled dialog or a result that is not a UserSearch leaves the delegate
            // unchanged.
            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult selectedResult
                && selectedResult?.Value is UserSearch selectedItem)
                DelegateUser.Value =
                    new UserBasicDetail
                    {
                        Id = selectedItem.Id,
                        Name = selectedItem.Name,
                        Email = selectedItem.EmailAddress,
                        PhoneNumber = selectedItem.PhoneNumber
                    };
        }

        /// <summary>
        /// Command Action - Select Delegation Start and End Date
        /// </summary>
        /// <param name="type"></param>
        private async void selectDateOfBirthAction(string type)
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            var dialogParameters = new DialogParameters
            {
                {
                    "CalendarOptions", new CalendarPickerOptions
                    {
                        MaximumDate = DateTime.Now.AddYears(2),
                        MinimumDate = DateTime.Now.AddMonths(-1),
                        SelectionMode = Syncfusion.SfCalendar.XForms.SelectionMode.RangeSelection
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Calendar Picker");

            var result = await _dialogService.ShowDialogAsync("CalendarPickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedCalendarResult") &&
                result.Parameters["SelectedCalendarResult"] is CalendarPickerResult calendarResult)
            {
                // A result with no range clears both dates to null.
                DelegationStartDate.Value = calendarResult.SelectedRange?.StartDate;
                DelegationEndDate.Value = calendarResult.SelectedRange?.EndDate;
            }
        }

        /// <summary>
        /// Command Action - Save User Profile
        /// </summary>
        private async void saveProfileAction()
        {
            // Nothing is saved and the status does not change when validation fails.
            if (!_context.Validate()) return;

            ChangeContentStatus(LoadingStatus.Loading);

            var saveProfileResponse = await _myProfileRepository.SaveUserCompanyProfile(_context);

            if (saveProfileResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    saveProfileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                // On failure the form stays shown with its edits, so the user can save again.
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            LogAnalyticsEvent("General-OutOfOffice-Save");

            // Awaiting the alert keeps the page open until the user dismisses it.
            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success),
                LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully),
                LocalizationHelper.Localize(LocalizationKey.System_Ok));
            ChangeContentStatus(LoadingStatus.ShowContent);

            // Go back to profile
            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Saved Out Of Office");

            // Runs only after a successful save.
            await NavigationService.GoBackAsync();
        }

        #endregion
    }
}
