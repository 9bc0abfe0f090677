/*
 * Drives the first screen of a new booking. It loads the travel session, company profile, booking
 * rules and signed-in user, preselects the signed-in user as traveller along with a default
 * business unit and cost center, and shows three ordered steps: travellers, business unit and cost
 * centers. OnViewCreated runs viewSetup, and any failed load shows an alert and then either
 * returns to login or goes back. Picker dialogs then replace the selections held in the shared
 * NewBookingContext, and after each change the context validators feed validateBookingSteps, which
 * sets step statuses and CanContinue. Choosing the Air sector copies the selections into
 * BookingManager.Current, applies policy, may save the company profile, and navigates to flight
 * search.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Booking;
using ValdaDor.Mobile.Platform.Models.DataModels.Policy;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Session;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.TypeStep;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Travel.Booking;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.StateManagers;
using ValdaDor.Mobile.Abstractions.Repository;
using SectorType = ValdaDor.Mobile.Services.Models.Enums.SectorType;
using PickerOptions = ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking
{
    public class NewBookingViewModel : ValdaDorViewModelBase
    {
        private readonly IAuthRepository _authRepository;
        private readonly IMyProfileRepository _myProfileRepository;
        private readonly ISearchCompanyRepository _searchCompanyRepository;
        private readonly ITravelRepository _travelRepository;
        private readonly ISearchUserRepository _searchUserRepository;
        private readonly IDialogService _dialogService;
        private readonly ICartCompanyRepository _cartCompanyRepository;
        
        /// <summary>
        /// Holds the travellers, business unit and cost centers that the Travellers, BusinessUnit
        /// and CostCenters properties expose by reference. Its Validate methods decide when each
        /// step is complete.
        /// </summary>
        private readonly NewBookingContext _context;
        /// <summary>
        /// Company id of the logged-in user, set in viewSetup and passed to the business unit
        /// picker. It stays 0 until viewSetup reaches the logged-in user lookup.
        /// </summary>
        private int _companyId;
        
        /// <summary>
        /// Company profile loaded in viewSetup. addNewSectorAction overwrites its business unit and
        /// cost center ids before saving it back.
        /// </summary>
        private UserProfileCompany _companyProfile;
        /// <summary>
        /// True only when the preselected defaults produced at least one cost center. Together with
        /// the two edit flags, it decides whether addNewSectorAction saves the company profile.
        /// </summary>
        private bool _hasDefaultCompanyDetails = true;

        /// <summary>
        /// Set when the user confirms a business unit or cost centers in a picker, and never reset
        /// afterwards. Any such edit on this page therefore forces a profile save once the Air
        /// sector is chosen.
        /// </summary>
        private bool _businessUnitEdited;
        private bool _costCenterEdited;
        
        public NewBookingViewModel(INavigationService navigationService, 
            IPageDialogService pageDialogService, 
            IAuthRepository authRepository,
            IMyProfileRepository myProfileRepository,
            ISearchCompanyRepository searchCompanyRepository,
            ITravelRepository travelRepository,
            ISearchUserRepository searchUserRepository,
            IDialogService dialogService,
            ICartCompanyRepository cartCompanyRepository) : base(navigationService,
            pageDialogService)
        {
            _authRepository = authRepository;
            _myProfileRepository = myProfileRepository;
            _searchCompanyRepository = searchCompanyRepository;
            _travelRepository = travelRepository;
            _searchUserRepository = searchUserRepository;
            _dialogService = dialogService;
            _cartCompanyRepository = cartCompanyRepository;

            // The context must exist before any property getter runs, since Travellers,
            // BusinessUnit and CostCenters read straight from it.
            _context = new NewBookingContext();
            _sectors = new ObservableCollection<BookingTypeStep>();

            // AddNewSectorClickCommand takes the sector to start as a nullable value, and
            // addNewSectorAction acts only when that value is Air.
            SelectTravellersClickCommand = new DelegateCommand(selectTravellersAction);
            SelectBusinessUnitClickCommand = new DelegateCommand(selectBusinessUnitAction);
            SelectCostCentersClickCommand = new DelegateCommand(editCostCentersAction);
            AddNewSectorClickCommand = new DelegateCommand<SectorType?>(addNewSectorAction);
            
            // Leaves the title empty until viewSetup sets it once the view exists.
            setupDefaultContext();
        }

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        private void setupDefaultContext()
        {
            SetPageTitle();
        }

        /// <summary>
        /// Loads everything in a fixed order and stops at the first failure: create travel session,
        /// refresh the auth session, fetch company profile, fetch booking rules, fetch the
        /// logged-in user, then search business units, cost centers and travellers together. Most
        /// failures show an alert and navigate away. Business unit and cost center failures without
        /// cached data are different: they stay on the page with NoContent.
        /// </summary>
        private async Task viewSetup()
        {
            ChangeContentStatus(LoadingStatus.Loading);
            // Clears any earlier booking before the new session is stored further down.
            BookingManager.ClearBooking();

            SetPageTitle("New Booking");

            // Only Flight is Open, and the other three sectors are added as ComingSoon.
            // addNewSectorAction ignores every sector except Air in any case.
            Sectors.Add(new BookingTypeStep
            {
                Title = "Flight",
                Status = TypeStepStatusType.Open,
                StepIcon = "\uF072",
                TypeValue = "Air",
                Sector = SectorType.Air
            });

            Sectors.Add(new BookingTypeStep
            {
                Title = "Hotel",
                Description = "",
                Status = TypeStepStatusType.ComingSoon,
                StepIcon = "\uF594",
                TypeValue = "Hotel",
                Sector = SectorType.Hotel
            });

            Sectors.Add(new BookingTypeStep
            {
                Title = "Car",
                Description = "",
                Status = TypeStepStatusType.ComingSoon,
                StepIcon = "\uE343",
                TypeValue = "Car",
                Sector = SectorType.Car
            });

            Sectors.Add(new BookingTypeStep
            {
                Title = "Transfer",
                Description = "",
                Status = TypeStepStatusType.ComingSoon,
                StepIcon = "\uF1BA",
                TypeValue = "Transfer",
                Sector = SectorType.Transfer
            });

            // The travel session is created first, but it is stored in BookingManager only after
            // the auth refresh below also succeeds.
            var travelSession = await _travelRepository.CreateTravelSession();

            if (travelSession.HasFailed)
            {
                // An offline failure shows the timeout message and sends the user to login. Any
                // other failure shows the server's own message and goes back one page.
                if (travelSession.FailureType == FailureType.Offline)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                        LocalizationHelper.Localize(LocalizationKey.Service_HttpService_TimeOut_Exception),
                        LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    LoggingManager.Current.AddActionBreadcrumb("Login");
                    await NavigationHandler.NavigateToLogin(NavigationService);
                }
                else
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                        travelSession.UserMessage,
                        LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Server Offline");
                    await NavigationService.GoBackAsync();
                }
                return;
            }

            // If the refresh fails, the user must sign in again, and the travel session created
            // above is discarded.
            var freshStart = await _authRepository.RefreshSession();

            if (freshStart.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    LocalizationHelper.Localize(LocalizationKey.Service_HttpService_TimeOut_Exception),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb("Login");
                await NavigationHandler.NavigateToLogin(NavigationService);
                return;
            }

            BookingManager.Current.Session = travelSession.Data;

            // This profile supplies the company, business unit and cost center ids used by the
            // searches below. Its failure and the booking rules failure both show the same company
            // profile message.
            var companyProfile = await _myProfileRepository.GetUserCompanyProfile(true);

            if (companyProfile.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    LocalizationHelper.Localize(LocalizationKey.UnableToFetchCompanyProfileMessage),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb(
                    "Navigating To Previous Page - Unable To Fetch Company Profile");
                await NavigationService.GoBackAsync();
                return;
            }

            var rulesResult = await _cartCompanyRepository.GetBookingRules();

            if (rulesResult.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    LocalizationHelper.Localize(LocalizationKey.UnableToFetchCompanyProfileMessage),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Failed To Fetch Booking Rules");
                await NavigationService.GoBackAsync();
                return;
            }

            BookingManager.Current.Rules = rulesResult.Data;
            _companyProfile = companyProfile.Data;

            // The logged-in user's company id feeds the business unit picker. The user's full name
            // drives the traveller search, and the user's id picks the matching result.
            var loginResult = await _authRepository.GetLoggedInUser();

            if(loginResult.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    LocalizationHelper.Localize(LocalizationKey.Service_HttpService_TimeOut_Exception),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb(
                    "Navigating To Previous Page - Failed To Fetch Logged-in User");
                await NavigationService.GoBackAsync();
                return;
            }

            _companyId = loginResult.CurrentLoggedInUser.Company.Id;

            // The three searches start without awaiting, so they run concurrently. The cost center
            // search uses the profile's business unit, which is 0 when none is set, filters by the
            // profile's cost center name, and asks for active rows with the 10-row limit.
            var companyBusinessUnits = _searchCompanyRepository.SearchBusinessUnits(companyProfile.Data.CompanyId, string.Empty);
            var companyCostCenters = _searchCompanyRepository.SearchCostCenters(
                0,
                companyProfile.Data.BUnitId.GetValueOrDefault(),
                companyProfile.Data.CostCenterName,
                ActiveType.Active, RowLimitType.RowLimit10);

            var searchTravellers = _travelRepository.SearchTravellers(loginResult.CurrentLoggedInUser.User.FullName);

            // After WhenAll every task has finished, so the awaits below only read results. A
            // faulted task would already have rethrown at WhenAll.
            await Task.WhenAll(companyBusinessUnits, companyCostCenters, searchTravellers);

            var companyBusinessUnitsResult = await companyBusinessUnits;
            var companyCostCentersResult = await companyCostCenters;
            var searchTravellersResult = await searchTravellers;

            // A failed search still proceeds when it returned cached data. Only a failure with
            // nothing cached stops loading, and it shows NoContent instead of navigating away.
            if ((companyBusinessUnitsResult != null && companyBusinessUnitsResult.HasFailed) &&
                !companyBusinessUnitsResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    companyBusinessUnitsResult.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }
            
            // Picks the profile's own business unit. The result is null when Data is null or no
            // unit matches.
            var companyTravelBusinessUnit = companyBusinessUnitsResult.Data?.FirstOrDefault(x =>
                x.Id == companyProfile.Data.BUnitId);

            // A matched unit that is not travel-enabled is replaced with the first travel-enabled
            // one. A null match evaluates null == false, which is false, so no fallback is tried
            // and the business unit stays empty.
            if (companyTravelBusinessUnit?.CompanyOperationType.IsTravel == false)
            {
                companyTravelBusinessUnit =
                    companyBusinessUnitsResult.Data?.FirstOrDefault(x => x.CompanyOperationType.IsTravel);
            }

            if ((companyCostCentersResult != null && companyCostCentersResult.HasFailed) &&
                !companyCostCentersResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    companyCostCentersResult.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // Seeds the context with the chosen unit and with the cost center whose id matches the
            // profile's CostCenterId. Either of these may be null.
            _context.SetNewBookingDetails(
                companyTravelBusinessUnit,
                companyCostCentersResult.Data?.FirstOrDefault(x => x.Id == companyProfile.Data.CostCenterId));
            // Both a null collection and an empty one make this false. Defaults therefore count as
            // present only when there is at least one cost center.
            _hasDefaultCompanyDetails = _context.CostCenters.Value?.Count > 0;

            // The traveller result is checked only after the context was seeded. A failure here
            // therefore goes back with the defaults already applied.
            if (searchTravellersResult.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                    LocalizationHelper.Localize(LocalizationKey.UnableToFetchCompanyProfileMessage),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                LoggingManager.Current.AddActionBreadcrumb(
                    "Navigating To Previous Page - Failed To Search For Travellers");
                await NavigationService.GoBackAsync();
                return;
            }

            // The signed-in user becomes the sole preselected traveller only when the name search
            // returned a record with the same user id. Otherwise the list stays as the context
            // created it.
            var currentUserTraveller = searchTravellersResult.Data?.FirstOrDefault(x => x.Id == loginResult.CurrentLoggedInUser.User.Id);

            if (currentUserTraveller != null)
            {
                Travellers.Value?.Add(currentUserTraveller);
            }

            // Titles read "Traveller (x1)" for exactly one traveller and "Travellers (xN)"
            // otherwise. Each description is blanked once its selection exists. Statuses are set
            // just below by validateBookingSteps, not here.
            StepOne = new CartStep
            {
                Title = $"{(Travellers.Value?.Count == 1 ? "Traveller (x1)" : $"Travellers (x{Travellers.Value?.Count})")}",
                Description = Travellers.Value?.Count >= 1 ? "" : "Select one or more travellers for this trip",
                CompleteIcon = "\uF058",
                StepNumber = 1,
                ErrorIcon = "\uF057",
                LockIcon = "\uF30D",
                IsLocked = true
            };

            StepTwo = new CartStep
            {
                Title = "Business Unit",
                Description = Travellers.Value?.Count >= 1 && BusinessUnit.Value != null ? "" :
                    "Select a business unit for this trip",
                CompleteIcon = "\uF058",
                StepNumber = 2,
                ErrorIcon = "\uF057",
                LockIcon = "\uF30D",
                IsLocked = true
            };

            StepThree = new CartStep
            {
                Title = "Cost Centers",
                Description = CostCenters.Value?.Count >= 1 ? "" : "Select the cost centers for this trip",
                CompleteIcon = "\uF058",
                StepNumber = 3,
                ErrorIcon = "\uF057",
                LockIcon = "\uF30D",
                IsLocked = true
            };

            var hasTravellers = _context.ValidateTravellersAction();
            var hasBusinessUnit = _context.ValidateBusinessUnitAction();
            var hasCostCenters = _context.ValidateCostCentersAction();

            // All three checks are computed first. validateBookingSteps then opens the first step
            // that fails and locks those after it.
            validateBookingSteps(hasTravellers, hasBusinessUnit, hasCostCenters);
            
            // Splits 100 percent across the preselected cost centers, from last to first. Each one
            // gets the remaining total divided by how many are left, rounded to 2 decimals. For 3
            // centers, index 2 gets 33.33. The remaining 66.67 halves to 33.335, which
            // Math.Round's default to-even rounding makes 33.34 for index 1. Index 0 then gets the
            // 33.33 left, so the shares always sum to exactly 100. An empty list assigns nothing.
            decimal total = 100;
            if (CostCenters.Value != null)
            {
                var divider = CostCenters.Value.Count;
                while (divider > 0)
                {
                    decimal amount = Math.Round((total / divider), 2);
                    var cc = CostCenters.Value[divider - 1];
                    cc.Percentage = amount;
                    total -= amount;
                    divider--;
                }
            }

            setPropertyChangeNotifications();

            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        private void setPropertyChangeNotifications()
        {
            
        }

        /// <summary>
        /// Null or empty input sets an empty title instead of keeping the previous one.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "";
                return;
            }

            PageTitle = pageTitle;
        }
        
        /// <summary>
        /// The setter writes the context's field by reference, so replacing the whole object here
        /// also changes the context and raises a notification under this property's name. Setting
        /// Value on the object, as the pickers do, goes through the object itself instead of this
        /// setter.
        /// </summary>
        public ValidatableObject<ObservableCollection<Traveller>> Travellers
        {
            get => _context.Travellers;
            set => SetProperty(ref _context.Travellers, value, nameof(Travellers));
        }

        public ValidatableObject<BusinessUnit> BusinessUnit
        {
            get => _context.BusinessUnit;
            set => SetProperty(ref _context.BusinessUnit, value, nameof(BusinessUnit));
        }

        public ValidatableObject<ObservableCollection<CostCenterAllocation>> CostCenters
        {
            get => _context.CostCenters;
            set => SetProperty(ref _context.CostCenters, value, nameof(CostCenters));
        }
        
        /// <summary>
        /// Filled once in viewSetup with the four sector cards.
        /// </summary>
        private ObservableCollection<BookingTypeStep> _sectors;
        public ObservableCollection<BookingTypeStep> Sectors
        {
            get => _sectors;
            set => SetProperty(ref _sectors, value, nameof(Sectors));
        }

        /// <summary>
        /// Set only inside this class. viewSetup creates the three steps, and the pickers later
        /// edit their titles, descriptions and statuses in place.
        /// </summary>
        private CartStep _stepOne;
        public CartStep StepOne
        {
            get => _stepOne;
            private set => SetProperty(ref _stepOne, value, nameof(StepOne));
        }

        private CartStep _stepTwo;
        public CartStep StepTwo
        {
            get => _stepTwo;
            private set => SetProperty(ref _stepTwo, value, nameof(StepTwo));
        }

        private CartStep _stepThree;
        public CartStep StepThree
        {
            get => _stepThree;
            private set => SetProperty(ref _stepThree, value, nameof(StepThree));
        }

        /// <summary>
        /// True only when validateBookingSteps finds all three steps complete.
        /// </summary>
        private bool _canContinue;
        public bool CanContinue
        {
            get => _canContinue;
            set => SetProperty(ref _canContinue, value, nameof(CanContinue));
        }

        public DelegateCommand SelectTravellersClickCommand { get; }
        public DelegateCommand SelectBusinessUnitClickCommand { get; }
        public DelegateCommand SelectCostCentersClickCommand { get; }
        public DelegateCommand<SectorType?> AddNewSectorClickCommand { get; }

        /// <summary>
        /// Opens the multi-select traveller picker with the current travellers preselected, then
        /// replaces the list with whatever the user confirms. An empty confirmation, or a dialog
        /// closed without this result key, changes nothing.
        /// </summary>
        private async void selectTravellersAction()
        {
            // Returns at once if a dialog is already showing, so repeated taps open only one
            // picker.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            var parameters = new DialogParameters
            {
                {
                    "PickerOptions",
                    new PickerOptions.TravellerOptions
                    {
                        ItemType = ValuePickerItemType.Travellers,
                        Travellers = Travellers.Value?.ToList() ?? new List<Traveller>(),
                        IsMultiSelect = true
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", parameters);

            if (result.Parameters.ContainsKey("SelectedMultiPickerResult") &&
                result.Parameters["SelectedMultiPickerResult"] is MultiPickerResult multiResult)
            {
                if (multiResult.Values.Count > 0)
                {
                    var travellers = multiResult.Values.Cast<Traveller>().ToList();
                    // The list is rebuilt as a new collection. Validation and the step texts are
                    // then recomputed using the same title and description rules as viewSetup.
                    Travellers.Value = new ObservableCollection<Traveller>(travellers);

                    var hasTravellers = _context.ValidateTravellersAction();
                    var hasBusinessUnit = _context.ValidateBusinessUnitAction();
                    var hasCostCenters = _context.ValidateCostCentersAction();

                    StepOne.Title = $"{(Travellers.Value?.Count == 1 ? "Traveller (x1)" : $"Travellers (x{Travellers.Value?.Count})")}";
                    StepOne.Description = Travellers.Value?.Count >= 1 ? "" : "Select one or more travellers for this trip";

                    StepTwo.Description = Travellers.Value?.Count >= 1 && BusinessUnit.Value != null
                        ? ""
                        : "Select a business unit for this trip";

                    StepThree.Description = CostCenters.Value?.Count >= 1
                        ? ""
                        : "Select the cost centers for this trip";

                    validateBookingSteps(hasTravellers, hasBusinessUnit, hasCostCenters);
                    ChangeContentStatus(LoadingStatus.ShowContent);
                }
            }
        }

        /// <summary>
        /// Opens the single-select business unit picker for the logged-in user's company. A result
        /// counts only when it is a PickerResult whose options say BusinessUnits.
        /// </summary>
        private async void selectBusinessUnitAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            var parameters = new DialogParameters
            {
                {
                    "PickerOptions",
                    new PickerOptions.BusinessUnitOptions
                    {
                        ItemType = ValuePickerItemType.BusinessUnits,
                        CompanyId = _companyId
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", parameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult"))
            {
                var selectedResult = result.Parameters["SelectedPickerResult"];

                if (selectedResult is PickerResult pickerResult &&
                    pickerResult.Options?.ItemType == ValuePickerItemType.BusinessUnits)
                {
                    // Marks the defaults as changed, which makes addNewSectorAction save the
                    // company profile later.
                    _businessUnitEdited = true;
                    
                    // A value that is not a BusinessUnit becomes an empty BusinessUnit, so
                    // BusinessUnit.Value is never set to null here.
                    BusinessUnit.Value = pickerResult.Value as BusinessUnit ?? new BusinessUnit();

                    var hasTravellers = _context.ValidateTravellersAction();
                    var hasBusinessUnit = _context.ValidateBusinessUnitAction();
                    var hasCostCenters = _context.ValidateCostCentersAction();

                    validateBookingSteps(hasTravellers, hasBusinessUnit, hasCostCenters);
                }
            }
        }

        /// <summary>
        /// Opens the multi-select cost center picker, seeded with the current allocations and
        /// limited to the selected business unit. It passes -1 when no unit is selected.
        /// </summary>
        private async void editCostCentersAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            var parameters = new DialogParameters
            {
                {
                    "PickerOptions",
                    new PickerOptions.CartCostCenterOptions
                    {
                        ItemType = ValuePickerItemType.CostCenters,
                        IsMultiSelect = true,
                        CostCenters = CostCenters.Value?.ToList() ?? new List<CostCenterAllocation>(),
                        BusinessUnitId = BusinessUnit.Value?.Id ?? -1
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", parameters);

            if (result.Parameters.ContainsKey("SelectedMultiPickerResult") &&
                result.Parameters["SelectedMultiPickerResult"] is MultiPickerResult multiResult)
            {
                if (multiResult.Values.Count > 0)
                {
                    _costCenterEdited = true;
                    
                    var costCenters = multiResult.Values.Cast<CostCenterAllocation>().ToList();

                    // Uses the same back-to-front split as viewSetup, so every confirmed selection
                    // overwrites earlier percentages. For 2 centers, the last gets 50 and the
                    // first gets the remaining 50.
                    decimal total = 100;
                    var divider = costCenters.Count;
                    while (divider > 0)
                    {
                        decimal amount = Math.Round((total / divider), 2);
                        var cc = costCenters[divider - 1];
                        cc.Percentage = amount;
                        total -= amount;
                        divider--;
                    }

                    // Assigned after the percentages are set, so the new collection already
                    // carries them.
                    CostCenters.Value = new ObservableCollection<CostCenterAllocation>(costCenters);
                    var hasTravellers = _context.ValidateTravellersAction();
                    var hasBusinessUnit = _context.ValidateBusinessUnitAction();
                    var hasCostCenters = _context.ValidateCostCentersAction();

                    validateBookingSteps(hasTravellers, hasBusinessUnit, hasCostCenters);
                    ChangeContentStatus(LoadingStatus.ShowContent);
                }
            }
        }

        /// <summary>
        /// Only Air continues, and the context's Validate must pass first. The handler copies the
        /// selections into BookingManager.Current and applies travel policy for the unit and
        /// travellers. It then saves the company profile when defaults were missing or edited,
        /// stores the policy result, and opens flight search.
        /// </summary>
        private async void addNewSectorAction(SectorType? sectorType)
        {
            if (sectorType != SectorType.Air)
            {
                return;
            }
            
            var travellersValidated = _context.Validate();
            if (!travellersValidated)
            {
                return;
            }
            
            // Loading shows while the policy and profile calls run. ShowContent is restored after
            // a policy failure and after navigation.
            ChangeContentStatus(LoadingStatus.Loading);
            
            // Nothing is copied to BookingManager and no policy is applied unless both lists
            // exist. Navigation to flight search below happens in either case.
            if (Travellers.Value != null && CostCenters.Value != null)
            {
                BookingManager.Current.Travellers = Travellers.Value.ToList();
                BookingManager.Current.CostCenters = CostCenters.Value.ToList();
                BookingManager.Current.BusinessUnit = BusinessUnit.Value;
                
                if (BusinessUnit.Value != null)
                {
                    // Policy is applied for the chosen unit and the full traveller list. A failure
                    // shows the server message and stays on this page.
                    var policyApplied = await _travelRepository.ApplyPolicy(BusinessUnit.Value.Id, Travellers.Value.ToList());

                    if (policyApplied.HasFailed)
                    {
                        await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                            policyApplied.UserMessage,
                            LocalizationHelper.Localize(LocalizationKey.System_Ok));

                        ChangeContentStatus(LoadingStatus.ShowContent);
                        return;
                    }

                    // The profile is saved when no default cost center was found, or when the user
                    // changed the unit or cost centers on this page.
                    if (!_hasDefaultCompanyDetails || _businessUnitEdited || _costCenterEdited)
                    {
                        UserBasicDetail delegateUser = null;
                        
                        // A delegate user is looked up only when the profile names one. A failed
                        // lookup leaves it null, and the save still proceeds.
                        if (_companyProfile?.DelegateUserId != null)
                        {
                            var userResponse = await _searchUserRepository.SearchUserById(_companyProfile.DelegateUserId.Value);

                            if (userResponse.IsSuccess)
                            {
                                delegateUser = userResponse.Data;
                            }
                        }
                        
                        if (_companyProfile != null)
                        {
                            _companyProfile.BUnitId = BusinessUnit.Value.Id;
                            // The first selected cost center's id becomes the profile's default.
                            _companyProfile.CostCenterId = CostCenters.Value.Select(x => x.Id).First();

                            UserCompanyProfileContext context = new UserCompanyProfileContext();

                            // The save payload gets the selected unit as a one-item list. The
                            // selected allocations are converted to CostCenter records carrying
                            // only id, name, code and note, so percentages are left out.
                            if (_context.BusinessUnit.Value != null && _context.CostCenters.Value != null)
                                context.SetProfile(_companyProfile,
                                    new List<BusinessUnit>()
                                    {
                                        _context.BusinessUnit.Value
                                    },
                                    _context.CostCenters.Value.Select(x => new
                                        ValdaDor.Mobile.Platform.Models.DataModels.Shared.CostCenter
                                        {
                                            Id = x.Id,
                                            Name = x.Name,
                                            Code = x.Code,
                                            Note = x.Note
                                        }).ToList(),
                                    delegateUser);

                            // The flow continues to flight search whatever this save returns.
                            await _myProfileRepository.SaveUserCompanyProfile(context);
                        }
                    }

                    // Stored only after the policy call succeeded and any profile save has
                    // finished.
                    BookingManager.Current.PolicyApplied = policyApplied.Data;
                }
            }

            // Only Air can reach this point, so flight search is the one navigation target.
            switch (sectorType)
            {
                case SectorType.Air:
                    LoggingManager.Current.AddActionBreadcrumb("Search Flights");
                    await NavigationHandler.NavigateToPageAsync(NavigationService, "SearchFlightsPage");
                    break;
            }

            ChangeContentStatus(LoadingStatus.ShowContent);
        }
        
        /// <summary>
        /// The steps form a cascade: earlier steps show Complete, the first failed check opens its
        /// step, and all later steps are locked. For example, valid travellers and business unit
        /// with no cost centers gives Complete, Complete, Open and CanContinue false.
        /// </summary>
        private void validateBookingSteps(bool travellers, bool businessUnit, bool costCenters)
        {
            // Traveller selection in progress
            if (!travellers)
            {
                StepOne.Status = CartStepStatusType.Open;
                StepTwo.Status = CartStepStatusType.Locked;
                StepThree.Status = CartStepStatusType.Locked;
                CanContinue = false;
            }
            // Business Unit selection step
            else if (!businessUnit)
            {
                StepOne.Status = CartStepStatusType.Complete;
                StepTwo.Status = CartStepStatusType.Open;
                StepThree.Status = CartStepStatusType.Locked;
                CanContinue = false;
            }
            // Cost Centers selection step
            else if (!costCenters)
            {
                StepOne.Status = CartStepStatusType.Complete;
                StepTwo.Status = CartStepStatusType.Complete;
                StepThree.Status = CartStepStatusType.Open;
                CanContinue = false;
            }
            // All steps complete
            else
            {
                StepOne.Status = CartStepStatusType.Complete;
                StepTwo.Status = CartStepStatusType.Complete;
                StepThree.Status = CartStepStatusType.Complete;
                CanContinue = true;
            }
        }
    }
}
