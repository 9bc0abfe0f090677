/*
 * A view model for editing the signed-in user's company profile: business unit, cost center, job
 * title, employee number, company and delegation settings. When the view is created, it loads the
 * profile from the repository, accepting cached data with a notice. It then looks up the business
 * unit, cost center and optional delegate user, so the shared context holds full objects rather
 * than just ids. Every bindable property reads and writes fields of one UserCompanyProfileContext,
 * which is also passed whole to the save call. Picker commands open dialogs and write the chosen
 * values into the context's wrappers; saving validates the context, posts it and navigates back on
 * success.
 */
using ValdaDor.Mobile.Extensions;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.CalendarPicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using PickerOptions = ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.PersonalDetails
{
    public class CompanyProfileDetailsViewModel : ValdaDorViewModelBase
    {
        private readonly IMyProfileRepository _myProfileRepository;
        private readonly ISearchCompanyRepository _searchCompanyRepository;
        private readonly ISearchUserRepository _searchUserRepository;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Created once in the constructor and never replaced. The properties below pass its fields
        /// by ref, so each setter writes straight into this object, and the save call sends this
        /// same instance.
        /// </summary>
        private readonly UserCompanyProfileContext _context;

        public CompanyProfileDetailsViewModel(INavigationService navigationService, IPageDialogService pageDialogService,
            IMyProfileRepository myProfileRepository, ISearchCompanyRepository searchCompanyRepository, ISearchUserRepository searchUserRepository, 
            IDialogService dialogService)
            : base(navigationService, pageDialogService)
        {
            _myProfileRepository = myProfileRepository;
            _searchCompanyRepository = searchCompanyRepository;
            _searchUserRepository = searchUserRepository;
            _dialogService = dialogService;

            // Starts empty; until setupDefaultContext calls SetProfile, the bound properties
            // return whatever this new context holds by default.
            _context = new UserCompanyProfileContext();

            SelectBusinessUnitClickCommand = new DelegateCommand(selectBusinessUnitAction);
            SelectCostCenterClickCommand = new DelegateCommand(selectCostCenterAction);
            SelectDelegateUserClickCommand = new DelegateCommand(selectDelegateUserAction);
            SelectDateClickCommand = new DelegateCommand<string>(selectDateOfBirthAction);
            SaveProfileClickCommand = new DelegateCommand(saveProfileAction);
        }

        /// <summary>
        /// Loading starts here rather than in the constructor, so the dialogs and status changes in
        /// viewSetup run once the view exists.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// Runs three lookups in a fixed order. A lookup that fails with no cached data shows an
        /// error, sets NoContent and returns before SetProfile, which leaves the context unfilled.
        /// A lookup that fails but has cached data goes on silently with that cached Data.
        /// </summary>
        private async Task setupDefaultContext(UserProfileCompany profile)
        {
            var businessUnitResponse = await _searchCompanyRepository.SearchBusinessUnits(0, profile.BUnitName);

            if (businessUnitResponse.HasFailed && !businessUnitResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), businessUnitResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // A missing business unit id becomes 0 through GetValueOrDefault. The search is
            // filtered to active cost centers matching the profile's name, limited by RowLimit10.
            var costCenterResponse = await _searchCompanyRepository.SearchCostCenters(0, profile.BUnitId.GetValueOrDefault(), profile.CostCenterName, ActiveType.Active, RowLimitType.RowLimit10);

            if (costCenterResponse.HasFailed && !costCenterResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), costCenterResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // Stays null when the profile has no delegate, so userResponse?.Data hands null to
            // SetProfile and no user search is made.
            Result<UserBasicDetail> userResponse = null;
            if (profile.DelegateUserId.HasValue)
            {
                userResponse = await _searchUserRepository.SearchUserById(profile.DelegateUserId.Value);

                if (userResponse.HasFailed && !userResponse.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), userResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.NoContent);
                    return;
                }
            }

            _context.SetProfile(profile, businessUnitResponse.Data, costCenterResponse.Data, userResponse?.Data);
        }

        private async Task viewSetup()
        {
            SetPageTitle();
            ChangeContentStatus(LoadingStatus.Loading);
            var profileResponse = await _myProfileRepository.GetUserCompanyProfile(false);
            // A failure with no cached data ends the load here, before any lookups, and leaves the
            // page in NoContent.
            if (profileResponse.HasFailed && !profileResponse.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), profileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // A failed call that still has cached data shows a cached-data notice with the
            // repository's message, then continues with that cached profile.
            if (profileResponse.HasFailed && profileResponse.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.MyProfile_CachedData_Heading), profileResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // setupDefaultContext can set NoContent and return early; a failed lookup then keeps
            // that status instead of showing the unfilled page.
            await setupDefaultContext(profileResponse.Data);

            if (CurrentStatus != LoadingStatus.NoContent)
                ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// A null or empty argument falls back to the fixed title. viewSetup calls this with no
        /// argument, so the page always opens as "Company Profile".
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Company Profile";
            }
            else
            {
                PageTitle = pageTitle;
            }
        }

        /// <summary>
        /// Setters replace the wrapper stored in the context. The pickers below assign to the
        /// existing wrapper's Value instead, so they do not go through this setter.
        /// </summary>
        public ValidatableObject<BusinessUnit> BusinessUnit
        {
            get => _context.BusinessUnit;
            set => SetProperty(ref _context.BusinessUnit, value);
        }

        public ValidatableObject<CostCenter> CostCenter
        {
            get => _context.CostCenter;
            set => SetProperty(ref _context.CostCenter, value);
        }

        public ValidatableObject<string> JobTitle
        {
            get => _context.JobTitle;
            set => SetProperty(ref _context.JobTitle, value);
        }

        public ValidatableObject<string> EmployeeNumber
        {
            get => _context.EmployeeNumber;
            set => SetProperty(ref _context.EmployeeNumber, value);
        }

        public ValidatableObject<string> Company
        {
            get => _context.Company;
            set => SetProperty(ref _context.Company, value);
        }

        public ValidatableObject<bool> DelegationOn
        {
            get => _context.DelegationOn;
            set
            {
                SetProperty(ref _context.DelegationOn, value);
            }
        }

        /// <summary>
        /// Backed by the context field named DelegateUserId, but it holds a full UserBasicDetail,
        /// not an id.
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

        public DelegateCommand SelectBusinessUnitClickCommand { get; }
        public DelegateCommand SelectCostCenterClickCommand { get; }
        public DelegateCommand SelectDelegateUserClickCommand { get; }
        public DelegateCommand<string> SelectDateClickCommand { get; }
        public DelegateCommand SaveProfileClickCommand { get; }

        private async void selectBusinessUnitAction()
        {
            // Returns at once if another dialog is already showing, so quick repeated taps cannot
            // stack pickers.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions", new PickerOptions.BusinessUnitOptions()
                    {
                        ItemType = ValuePickerItemType.BusinessUnits
                    }
                }
            };
            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            // The business unit changes only when the dialog returns a PickerResult under this
            // key; cancelling leaves it as it was. A PickerResult whose Value is not a
            // BusinessUnit stores a new empty BusinessUnit.
            if (result.Parameters.ContainsKey("SelectedPickerResult") && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                BusinessUnit.Value = pickerResult.Value as BusinessUnit ?? new BusinessUnit();
            }
        }

        private async void selectCostCenterAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;
            // A cost center search needs a business unit id, so the command does nothing until one
            // is set.
            if (BusinessUnit.Value == null) return;

            // Scopes the picker to the context's company and the chosen business unit, again only
            // active cost centers limited by RowLimit10, matching the filter used when the page
            // loaded.
            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions", new PickerOptions.CostCenterOptions()
                    {
                        ItemType = ValuePickerItemType.CostCenters,
                        CompanyId = _context.CompanyId,
                        BusinessUnitId = BusinessUnit.Value.Id,
                        ActiveType = ActiveType.Active,
                        RowLimit = RowLimitType.RowLimit10
                    }
                }
            };
            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                CostCenter.Value = pickerResult.Value as CostCenter ?? new CostCenter();
            }
        }

        private async void selectDelegateUserAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            // The picker lists only users in the company of the Booker type.
            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions", new PickerOptions.UserInCompanyByTypeOptions ()
                    {
                        ItemType = ValuePickerItemType.UserInCompanyByType,
                        UserTypes = UserTypes.Booker
                    }
                }
            };
            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            // Only a UserSearch result is accepted. Its four fields are copied into a new
            // UserBasicDetail, with EmailAddress mapped to Email; any other result leaves the
            // delegate unchanged.
            if (result.Parameters.ContainsKey("SelectedPickerResult") && result.Parameters["SelectedPickerResult"] is PickerResult pickerResult
                && pickerResult?.Value is UserSearch detail) DelegateUser.Value = new UserBasicDetail()
                {
                    Id = detail.Id,
                    Name = detail.Name,
                    Email = detail.EmailAddress,
                    PhoneNumber = detail.PhoneNumber
                };
        }

        /// <summary>
        /// Despite its name, this sets the delegation start and end dates from one range selection
        /// in the calendar dialog.
        /// </summary>
        private async void selectDateOfBirthAction(string type)
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            // Bounds are computed at each click relative to the current time: for example, tapping
            // today allows any range from one month ago up to two years from today.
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

            if (result.Parameters.ContainsKey("SelectedCalendarResult") && result.Parameters["SelectedCalendarResult"] is CalendarPickerResult calendarResult)
            {
                // If the result carries no SelectedRange, both dates become null, which clears the
                // delegation period.
                DelegationStartDate.Value = calendarResult.SelectedRange?.StartDate;
                DelegationEndDate.Value = calendarResult.SelectedRange?.EndDate;
            }
        }

        private async void saveProfileAction()
        {
            // An invalid context stops the save before the status changes or the repository is
            // called.
            if (!_context.Validate()) return;

            ChangeContentStatus(LoadingStatus.Loading);

            // The whole context is sent, including fields the user did not touch.
            var saveProfileResponse = await _myProfileRepository.SaveUserCompanyProfile(_context);

            // On failure the user stays on the page with content shown again, so they can correct
            // the input and retry.
            if (saveProfileResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), saveProfileResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            // The analytics event is logged only after a successful save.
            LogAnalyticsEvent("Profile-CompanyProfile-Save");
            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success), LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully),
                LocalizationHelper.Localize(LocalizationKey.System_Ok));
            

            // Content is shown again before navigating back, so the page does not stay in the
            // loading state while it closes.
            ChangeContentStatus(LoadingStatus.ShowContent);
            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Saved Profile");
            await NavigationService.GoBackAsync();
        }
    }
}
