/*
 * Drives a four-step checkout (Summary, Compliance, Payment, Finalise) for a travel booking
 * already held by BookingManager.Current, then submits it as a corporate booking request. On
 * creation it copies travellers, ticket options, business unit, cost centers and session into a
 * CheckoutTravelContext. It then loads approval flows and comment rules, builds the comment and
 * approver fields, and preselects a settlement card. The bound properties read and write that
 * context's fields directly, so the context's ValidateSummary, ValidateCompliance, ValidatePayment
 * and Validate calls always see what the user has entered. Picker dialogs fill cost centers,
 * cards, comment values, approvers and missed-savings choices, and the next and previous commands
 * move through the steps until the final one submits.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Syncfusion.XForms.ProgressBar;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.RealTime;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Booking;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using ValdaDor.Mobile.Platform.Models.DataModels.Company;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.Comments;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Booking;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Travel.Step;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.Observers;
using ValdaDor.Mobile.Platform.Services.StateManagers;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Base;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking
{
    /// <summary>
    /// View model behind the checkout page; it holds no booking data of its own beyond UI flags,
    /// keeping the booking in _context and reading shared state from BookingManager.Current.
    /// </summary>
    public class CheckoutTravelViewModel : BookingBaseViewModel
    {
        private readonly ITravelRepository _travelRepository;
        private readonly ICartBookingService _cartBookingService;
        private readonly IAirAvailabilityService _airAvailabilityService;
        private readonly IPaymentRepository _paymentRepository;
        private readonly IApprovalRepository _approvalRepository;
        private readonly ICartCompanyRepository _cartCompanyRepository;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Single owner of all validatable booking input; created empty in the constructor and
        /// filled in viewSetup, then read by the validators and by SubmitCorporateBookingRequest.
        /// </summary>
        private readonly CheckoutTravelContext _context;

        /// <summary>
        /// Comment rules loaded by retrieveBookingSetup; it starts as an empty list so
        /// handlePolicyBreachAndMissedSavings can run earlier without a null check and simply finds
        /// no rules.
        /// </summary>
        private List<CommentRule> _allComments;
        private int _progressCounter;
        private bool _hasNotesToApprover;
        private bool _hasApprovalComments;
        private bool _hasComments;
        private int _tripLength;
        /// <summary>
        /// Current position in the step sequence; nextButtonAction and goToPreviousSectionAction
        /// branch on it and set it.
        /// </summary>
        private BookingConfirmationStepType CurrentBookingStep { get; set; }
        private Total _tripTotal;
        private string _continueButtonText;
        private bool _isCostCenterAddEnabled;
        private BookingConfirmationStep _summaryStep;
        private BookingConfirmationStep _complianceStep;
        private BookingConfirmationStep _paymentStep;
        private BookingConfirmationStep _finaliseStep;
        private CompanyRules _bookingRules;

        private bool _previousStepButtonEnabled;

        public CheckoutTravelViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            ITravelRepository travelRepository,
            ICartBookingService cartBookingService,
            IAirAvailabilityService airAvailabilityService,
            IPaymentRepository paymentRepository,
            IApprovalRepository approvalRepository,
            ICartCompanyRepository cartCompanyRepository,
            IDialogService dialogService) : base(navigationService, pageDialogService)
        {
            _travelRepository = travelRepository;
            _cartBookingService = cartBookingService;
            _airAvailabilityService = airAvailabilityService;
            _paymentRepository = paymentRepository;
            _approvalRepository = approvalRepository;
            _cartCompanyRepository = cartCompanyRepository;
            _dialogService = dialogService;
            _context = new CheckoutTravelContext();

            // Company rules are read once here from the current booking and exposed through
            // BookingRules.
            _bookingRules = BookingManager.Current.Rules;

            _allComments = new List<CommentRule>();

            GoToNextSectionClickCommand = new DelegateCommand(nextButtonAction);

            // The previous command is only executable while PreviousStepButtonEnabled is true,
            // which onStepChanged sets to false on the Summary step; RaiseCanExecuteChanged must
            // follow each change for the button to update.
            GoToPreviousSectionClickCommand = new DelegateCommand(goToPreviousSectionAction, () => PreviousStepButtonEnabled);

            ReselectSearchOptionClickCommand = new DelegateCommand<ITravelSearchOption>(reselectSearchOptionAction);

            SelectSettlementCardClickCommand = new DelegateCommand(selectSettlementCardAction);

            SelectCostCentersClickCommand = new DelegateCommand(editCostCentersAction);
            DeleteCostCentersClickCommand = new DelegateCommand<CostCenterAllocation>(deleteCostCentersAction);

            SelectValueForCommentClickCommand = new DelegateCommand<TravelCommentValidatableObject>(selectValueForCommentAction);
            SelectApproverClickCommand = new DelegateCommand<ApprovalFlow>(selectApproverAction);
            ClearApproverValueClickCommand = new DelegateCommand<ApprovalFlow>(clearApproverValueAction);
            SelectMissedSavingsClickCommand = new DelegateCommand<ITravelSearchOption>(selectMissedSavingsAction);

            //Setup step indicator

            _summaryStep = new BookingConfirmationStep
            {
                Title = "Summary",
                IsVisible = true,
                Icon = "\uE555",
                StepType = BookingConfirmationStepType.Summary,
                Status = StepStatus.InProgress
            };

            // The indicator starts with only the Summary step visible and in progress; the other
            // three stay hidden and NotStarted until nextButtonAction reaches them.
            _complianceStep = new BookingConfirmationStep
            {
                Title = "Compliance",
                IsVisible = false,
                Icon = "\uF737",
                StepType = BookingConfirmationStepType.Compliance,
                Status = StepStatus.NotStarted
            };

            _paymentStep = new BookingConfirmationStep
            {
                Title = "Payment",
                IsVisible = false,
                Icon = "\uF09D",
                StepType = BookingConfirmationStepType.Payment,
                Status = StepStatus.NotStarted
            };

            _finaliseStep = new BookingConfirmationStep
            {
                Title = "Finalise",
                IsVisible = false,
                Icon = "\uF058",
                StepType = BookingConfirmationStepType.Finalise,
                Status = StepStatus.NotStarted
            };
        }

        #region OnAppearing

        /// <summary>
        /// Runs the whole setup once when the view is created.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// The order matters: context data must be set before the trip figures are computed and
        /// before retrieveBookingSetup reads _context.TravelSession, and content is only shown
        /// after comments and approvers exist.
        /// </summary>
        private async Task viewSetup()
        {
            ChangeContentStatus(LoadingStatus.Loading);

            SetPageTitle("");
            LogAnalyticsEvent("Travel-Booking-Checkout");

            // Summary is the first step, so the previous button starts disabled with the default
            // "Next" text.
            onStepChanged(false);

            // The context is filled only when a booking, business unit and session all exist;
            // otherwise it keeps its empty defaults.
            if (BookingManager.Current is not null
                && BookingManager.Current.BusinessUnit is not null
                && BookingManager.Current.Session is not null)
                _context.SetCheckoutContext(BookingManager.Current.Travellers, BookingManager.Current.TicketSearchOptions, BookingManager.Current.BusinessUnit, BookingManager.Current.CostCenters, BookingManager.Current.Session);

            calculateTripDuration();
            calculateTripTotal();

            // Set after the trip figures so the page opens on the Summary step.
            CurrentBookingStep = BookingConfirmationStepType.Summary;

            await retrieveBookingSetup();

            ChangeContentStatus(LoadingStatus.ShowContent);

            // The booking hub connection is made after content is shown, so the user can read the
            // summary while it connects.
            await _travelRepository.ConnectBookingHub();

            // The card list request is started but not awaited yet, so it runs while the default
            // card is fetched and is only awaited when no default exists.
            var cardListTask = _paymentRepository.GetSettlementCardList(BookingManager.Current.Travellers, false, true);
            var defaultCard = await _paymentRepository.GetDefaultSettlementCard(false, false);

            // If the default card call fails, no card is preselected and the user picks one
            // through selectSettlementCardAction.
            if (defaultCard.HasFailed) return;

            // A default card always wins; the full list is only consulted when there is none.
            if (defaultCard.Data is not null) _context.SettlementCard.Value = defaultCard.Data;
            else
            {
                var cardList = await cardListTask;
                if (cardList.Data?.Count == 1) //Only use the card if it is the only one available regardless if it is the default
                {
                    var card = cardList.Data.First();
                    _context.SettlementCard.Value = card;
                }
            }
        }

        /// <summary>
        /// An empty or null title falls back to "Checkout"; any other value is used as given.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Checkout";
            }
            else PageTitle = pageTitle;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each bound property wraps a field of _context and passes it by ref to SetProperty, so a
        /// set writes straight into the context and raises the change notice for the view.
        /// </summary>
        public ValidatableObject<ObservableCollection<Traveller>> Travellers
        {
            get => _context.Travellers;
            set => SetProperty(ref _context.Travellers, value);
        }

        public ValidatableObject<ObservableCollection<ITravelSearchOption>> SearchOptions
        {
            get => _context.SearchOptions;
            set => SetProperty(ref _context.SearchOptions, value);
        }

        public ValidatableObject<string> TripName
        {
            get => _context.TripName;
            set => SetProperty(ref _context.TripName, value);
        }

        public ValidatableObject<bool> IsTestBooking
        {
            get => _context.IsTestBooking;
            set => SetProperty(ref _context.IsTestBooking, value);
        }

        public ValidatableObject<BusinessUnit> BusinessUnit
        {
            get => _context.BusinessUnit;
            set => SetProperty(ref _context.BusinessUnit, value);
        }

        public ValidatableObject<ObservableCollection<CostCenterAllocation>> CostCenters
        {
            get => _context.CostCenters;
            set => SetProperty(ref _context.CostCenters, value);
        }

        public ValidatableObject<SettlementCard> SettlementCard
        {
            get => _context.SettlementCard;
            set => SetProperty(ref _context.SettlementCard, value);
        }

        public TravelCommentValidatableObject ReasonForTravel
        {
            get => _context.ReasonForTravel;
            set => SetProperty(ref _context.ReasonForTravel, value);
        }

        public TravelCommentValidatableObject NotesToApprover
        {
            get => _context.NotesToApprover;
            set => SetProperty(ref _context.NotesToApprover, value);
        }

        /// <summary>
        /// Set to true by retrieveBookingSetup when a NotesToApprover rule exists; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool HasNotesToApprover
        {
            get => _hasNotesToApprover;
            set => SetProperty(ref _hasNotesToApprover, value);
        }

        public TravelCommentValidatableObject CovidAndVisaTerms
        {
            get => _context.CovidAndVisaTerms;
            set => SetProperty(ref _context.CovidAndVisaTerms, value);
        }

        public ObservableCollection<ApprovalFlowTypeValidatableObject> ApprovalComments
        {
            get => _context.ApprovalComments;
            set => SetProperty(ref _context.ApprovalComments, value);
        }

        /// <summary>
        /// Set to true once at least one approval flow field has been added.
        /// </summary>
        public bool HasApprovalComments
        {
            get => _hasApprovalComments;
            set => SetProperty(ref _hasApprovalComments, value);
        }

        public ObservableCollection<TravelCommentValidatableObject> AdditionalComments
        {
            get => _context.AdditionalComments;
            set => SetProperty(ref _context.AdditionalComments, value);
        }

        /// <summary>
        /// Set to true once at least one additional comment field has been added.
        /// </summary>
        public bool HasComments
        {
            get => _hasComments;
            set => SetProperty(ref _hasComments, value);
        }

        public int TripLength
        {
            get => _tripLength;
            set => SetProperty(ref _tripLength, value);
        }

        public Total TripTotal
        {
            get => _tripTotal;
            set => SetProperty(ref _tripTotal, value);
        }

        public string ContinueButtonText
        {
            get => _continueButtonText;
            set => SetProperty(ref _continueButtonText, value);
        }

        public bool IsCostCenterAddEnabled
        {
            get => _isCostCenterAddEnabled;
            set => SetProperty(ref _isCostCenterAddEnabled, value);
        }

        public BookingConfirmationStep SummaryStep
        {
            get => _summaryStep;
            set => SetProperty(ref _summaryStep, value);
        }

        public BookingConfirmationStep ComplianceStep
        {
            get => _complianceStep;
            set => SetProperty(ref _complianceStep, value);
        }

        public BookingConfirmationStep PaymentStep
        {
            get => _paymentStep;
            set => SetProperty(ref _paymentStep, value);
        }

        public BookingConfirmationStep FinaliseStep
        {
            get => _finaliseStep;
            set => SetProperty(ref _finaliseStep, value);
        }

        public CompanyRules BookingRules
        {
            get => _bookingRules;
            set => SetProperty(ref _bookingRules, value);
        }

        public bool PreviousStepButtonEnabled
        {
            get => _previousStepButtonEnabled;
            set => SetProperty(ref _previousStepButtonEnabled, value);
        }

        /// <summary>
        /// Commands are created once in the constructor and exposed as get-only properties for
        /// binding.
        /// </summary>
        public DelegateCommand GoToNextSectionClickCommand { get; }
        public DelegateCommand GoToPreviousSectionClickCommand { get; }

        public DelegateCommand<ITravelSearchOption> ReselectSearchOptionClickCommand { get; }

        public DelegateCommand SelectSettlementCardClickCommand { get; }

        public DelegateCommand SelectCostCentersClickCommand { get; }
        public DelegateCommand<CostCenterAllocation> DeleteCostCentersClickCommand { get; }

        public DelegateCommand<TravelCommentValidatableObject> SelectValueForCommentClickCommand { get; }
        public DelegateCommand<ApprovalFlow> SelectApproverClickCommand { get; }
        public DelegateCommand<ApprovalFlow> ClearApproverValueClickCommand { get; }
        /// <summary>
        /// Not bound from the view directly; handlePolicyBreachAndMissedSavings assigns it to each
        /// air option that has missed savings, so the option's own UI can invoke it.
        /// </summary>
        private DelegateCommand<ITravelSearchOption> SelectMissedSavingsClickCommand { get; }

        #endregion

        #region Actions

        /// <summary>
        /// Lets the user choose one or more cost centers and replaces the current allocation with
        /// an equal percentage split over the chosen ones.
        /// </summary>
        private async void editCostCentersAction()
        {
            //Display costcenter(s) selection dialog

            MultiPickerResult multiPickResult;

            // Returns early when a dialog is already showing, so a second tap cannot open another
            // picker.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            // The current allocations go in as the preselected list; with no business unit the
            // picker receives -1 as the business unit id.
            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions", new CartCostCenterOptions
                    {
                        ItemType = ValuePickerItemType.CartCostCenters,
                        IsMultiSelect = true,
                        BusinessUnitId = _context.BusinessUnit.Value?.Id ?? -1,
                        CostCenters = _context.CostCenters.Value?.ToList() ?? new List<CostCenterAllocation>(),
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");

            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            // Closing the dialog without a MultiPickerResult leaves the allocation untouched.
            if (result.Parameters.ContainsKey("SelectedMultiPickerResult") &&
                result.Parameters["SelectedMultiPickerResult"] is MultiPickerResult multiPickerResult)
            {
                multiPickResult = multiPickerResult;
            }
            else
            {
                return;
            }

            // An empty selection also leaves the existing allocation as it was.
            if (multiPickResult.Values.Count > 0) //items have been selected
            {
                var costCenters = multiPickResult.Values.Cast<CostCenterAllocation>().ToList();

                //Calculate Cost Center percentages equally

                var total = 100.00m; //decimals for percentage
                // The split runs from the last item to the first, each taking the rounded share of
                // what remains, so the shares always add to 100. With three centers: the third
                // gets 33.33 leaving 66.67, the second gets 66.67/2 = 33.335 rounded to even 33.34
                // leaving 33.33, the first gets 33.33.
                var divider = costCenters.Count;

                while (divider > 0)
                {
                    var amount = Math.Round(total / divider, 2);
                    var cc = costCenters[divider - 1];
                    cc.Percentage = amount;
                    total -= amount;

                    divider -= 1;
                }

                // A new collection is assigned so the bound list is replaced as a whole.
                _context.CostCenters.Value = new ObservableCollection<CostCenterAllocation>(costCenters);

                // After a selection the add button is disabled; deleteCostCentersAction enables it
                // again only when the list becomes empty.
                IsCostCenterAddEnabled = false;

                ChangeContentStatus(LoadingStatus.ShowContent);
            }
        }

        /// <summary>
        /// Asks for confirmation, removes one allocation, then splits 100 percent equally over the
        /// remaining ones with the same last-to-first rounding as editCostCentersAction.
        /// </summary>
        private async void deleteCostCentersAction(CostCenterAllocation costCenter)
        {
            //Prompt for deletion of cart - also the default action highlighted if they select enter!

            var shouldRemove = await PageDialogService.DisplayAlertAsync(
                LocalizationHelper.Localize(LocalizationKey.Alert),
                LocalizationHelper.Localize(LocalizationKey.RemoveCostCentersQuestion),
                LocalizationHelper.Localize(LocalizationKey.Yes),
                LocalizationHelper.Localize(LocalizationKey.No));

            // Answering No leaves everything unchanged.
            if (!shouldRemove) return;

            // A null argument skips the removal but the remaining centers are still re-split
            // below.
            if (costCenter is not null) _context.CostCenters.Value?.Remove(costCenter);

            // With one center left it gets the full 100; with none left the list stays empty and
            // adding is re-enabled.
            if (_context.CostCenters.Value?.Count > 0)
            {
                //Calculate Cost Center percentages equally

                var total = 100.00m; //decimals for percentage
                var divider = _context.CostCenters.Value.Count;

                while (divider > 0)
                {
                    var amount = Math.Round(total / divider, 2);
                    var cc = _context.CostCenters.Value[divider - 1];
                    cc.Percentage = amount;
                    total -= amount;

                    divider -= 1;
                }

                IsCostCenterAddEnabled = false;
            }
            else
            {
                IsCostCenterAddEnabled = true;
            }
        }

        /// <summary>
        /// Opens a value picker for a comment field whose rule is a dropdown and stores the chosen
        /// entry as the comment's value.
        /// </summary>
        private async void selectValueForCommentAction(TravelCommentValidatableObject comment)
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            // A null comment does nothing; the dialog check above has already run by this point.
            if (comment is null) return;

            // Only the Dropdown case acts; for every other input type the method returns without
            // changing the comment.
            switch (comment.Rules.InputType)
            {
                case InputFieldType.Dropdown:

                    // The rule's dropdown values serve both as the filter list and as the default
                    // list shown.
                    var dialogParameters = new DialogParameters
                    {
                        {
                            "PickerOptions", new PickerOptionBase
                            {
                                ItemType = ValuePickerItemType.Comments,
                                IsMultiSelect = false,
                                FilterList = new ObservableCollection<Abstractions.Picker.IPickerValue>(comment.Rules.DropdownValues),
                                UseDefaultList = true,
                                DefaultList = new ObservableCollection<Abstractions.Picker.IPickerValue>(comment.Rules.DropdownValues)
                            }
                        }
                    };

                    LoggingManager.Current.AddActionBreadcrumb("Value Picker");

                    var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);

                    // Only a CommentDropDownValue result is accepted; its text fills both Value
                    // and Name, and its code, id and type are copied across.
                    if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                        result.Parameters["SelectedPickerResult"] is PickerResult { Value: CommentDropDownValue ddValue })
                    {
                        comment.Value = new Comment
                        {
                            Value = ddValue.Value,
                            Name = ddValue.Value,
                            Code = ddValue.Code,
                            CodeId = ddValue.Id,
                            Type = ddValue.Type
                        };
                    }

                    break;

                case InputFieldType.Text:
                    break;

                case InputFieldType.Checkbox:
                    break;

                case InputFieldType.Numeric:
                    break;

                case InputFieldType.CurrencyValue:
                    break;

                case InputFieldType.Email:
                    break;
                case InputFieldType.Phone:
                    break;
            }
        }

        /// <summary>
        /// Sets the approver for one approval flow, choosing from the flow's own user list when it
        /// has one and otherwise from an approver search.
        /// </summary>
        private async void selectApproverAction(ApprovalFlow item)
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;


            var dialogParameters = new DialogParameters();

            // A flow with users offers exactly those users; otherwise the search branch below
            // runs.
            if (item is not null && item.Users.Count > 0)
            {
                dialogParameters.Add("PickerOptions", new ApprovalUserListOptions
                {
                    ItemType = ValuePickerItemType.PopulatedApprovalUsers,
                    DefaultList = new ObservableCollection<Abstractions.Picker.IPickerValue>(item.Users),
                    UseDefaultList = true
                });

                LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");

                var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

                // Only an ApprovalUser result is stored; cancelling keeps the previous selection.
                if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                    result.Parameters["SelectedPickerResult"] is PickerResult { Value: ApprovalUser userValue })
                {
                    item.SelectedUser = userValue;
                }
            }
            else //No users available in list, default back to search
            {
                // The search is scoped by the session's company and business unit and the current
                // cost centers; CartId is -1 in this call.
                dialogParameters.Add("PickerOptions", new CartApproverSearchOptions
                {
                    ItemType = ValuePickerItemType.CartApprovers,
                    CompanyId = _context.TravelSession.CompanyId,
                    BusinessUnitId = _context.TravelSession.BusinessUnitId,
                    CartId = -1,
                    CostCenters = _context.CostCenters.Value?.ToList() ?? new List<CostCenterAllocation>(),
                    IsMultiSelect = false
                });

                LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");

                var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

                if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                    result.Parameters["SelectedPickerResult"] is PickerResult { Value: Approver approver })
                {
                    // A search result is an Approver, so it is turned into an ApprovalUser with
                    // its id and display value, no limit and a BUnitCompanyId of -1; with a null
                    // flow the result is dropped.
                    if (item is not null)
                        item.SelectedUser = new ApprovalUser()
                        {
                            Id = approver.Id,
                            Name = approver.DisplayValue,
                            MaxLimitValue = null,
                            BUnitCompanyId = -1
                        };
                }
            }
        }

        /// <summary>
        /// Clears the selected approver of the matching flow in ApprovalComments and hides its
        /// clear button; only the first field with the same Id is changed.
        /// </summary>
        private void clearApproverValueAction(ApprovalFlow item)
        {
            foreach (var field in ApprovalComments)
            {
                // A null flow matches nothing, so the loop ends with no change.
                if (item is not null && field.Value.Id == item.Id)
                {
                    field.Value.SelectedUser = null;
                    field.Value.IsClearVisible = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Submits the whole booking, then on success disconnects the air availability service,
        /// clears the booking and returns to the root page.
        /// </summary>
        private async Task submitBookingAction()
        {
            // Validates every section once more; a failing check stops before any request is sent.
            if (!_context.Validate())
            {
                return;
            }

            ChangeContentStatus(LoadingStatus.Loading);

            // The result handler is set and subscribed before the request is sent, so a response
            // arriving through the booking subscription already has a handler.
            BookingManager.Current.BookingResultHandler = new TravelBookingResultHandler(_cartBookingService);
            BookingManager.Current.SubscribeToBookingResponse();

            var response = await _travelRepository.SubmitCorporateBookingRequest(_context);

            // On failure an error alert is shown and the page returns to its content so the user
            // can try again; the booking is kept.
            if (response.HasFailed)
            {
                LogAnalyticsEvent("Travel-Booking-FailedRequest");

                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Error),
                    LocalizationHelper.Localize(LocalizationKey.FailedTravelBooking),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.ShowContent);

                return;
            }

            LogAnalyticsEvent("Travel-Booking-FailedRequest");

            // After a successful request the availability connection is closed before the
            // pending-approval message is shown.
            await _airAvailabilityService.Disconnect();

            await PageDialogService.DisplayAlertAsync(
                LocalizationHelper.Localize(LocalizationKey.cart_pendingApprovalTitle),
                LocalizationHelper.Localize(LocalizationKey.cart_pendingApprovalMessage),
                LocalizationHelper.Localize(LocalizationKey.System_Ok));


            ChangeContentStatus(LoadingStatus.ShowContent);

            // The booking is cleared only after the success message, then navigation returns to
            // the root page.
            BookingManager.ClearBooking();

            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successful Travel Booking Submitted");

            await NavigationService.GoBackToRootAsync(new NavigationParameters());
        }

        /// <summary>
        /// Opens the ticket option page for one search option with ReselectTicketOption set, so the
        /// user can choose a different ticket for it.
        /// </summary>
        private async void reselectSearchOptionAction(ITravelSearchOption travelSearchOption)
        {
            LogAnalyticsEvent("Travel-Booking-CheckoutReSelectingTicket");

            var navigationParams = new NavigationParameters
            {
                {"SelectedTicketSearchOption", travelSearchOption},
                {"ReselectTicketOption", true}
            };

            LoggingManager.Current.AddActionBreadcrumb("Ticket Option Selection");

            await NavigationHandler.NavigateToPageAsync(NavigationService,
                "TicketOptionSelectionPage",
                navigationParams, false, true);
        }

        /// <summary>
        /// Lets the user pick a settlement card for the travellers; the list includes expired cards
        /// and excludes inactive ones.
        /// </summary>
        private async void selectSettlementCardAction()
        {
            //Display Settlement Card Selection Dialog
            PickerResult pickerResult;

            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions",
                    new SettlementCardSearchOptions
                    {
                        ItemType = ValuePickerItemType.SettlementCards,
                        Travellers = BookingManager.Current.Travellers,
                        IncludeExpired = true,
                        IncludeInActive = false
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Value Picker");

            var result = await _dialogService.ShowDialogAsync("ValuePickerDialog", dialogParameters);

            // Closing the dialog without a PickerResult keeps the current card.
            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult)
            {
                pickerResult = result.Parameters["SelectedPickerResult"] as PickerResult;
            }
            else
            {
                return;
            }

            // A result whose value is not a SettlementCard sets an empty SettlementCard in place
            // of the old one.
            _context.SettlementCard.Value = pickerResult?.Value as SettlementCard ?? new SettlementCard();
        }

        #endregion

        /// <summary>
        /// Moves forward one step after the current step validates; on Finalise it submits instead
        /// of moving. An invalid step returns early and leaves both the step and its indicator as
        /// they were.
        /// </summary>
        private async void nextButtonAction()
        {
            //validate fields
            if (CurrentBookingStep is BookingConfirmationStepType.Summary)
            {
                // Duration and total are recomputed here so that ticket changes made on this page
                // are reflected before the summary is validated.
                calculateTripDuration();
                calculateTripTotal();

                // Summary to Compliance: the summary indicator is marked completed and hidden,
                // compliance is shown in progress, and the previous button is enabled.
                var isValid = _context.ValidateSummary();

                if (!isValid) return;

                //Increment Status Indicator
                SummaryStep.Status = StepStatus.Completed;
                SummaryStep.IsVisible = false;

                //Show new section
                CurrentBookingStep = BookingConfirmationStepType.Compliance;

                ComplianceStep.Status = StepStatus.InProgress;
                ComplianceStep.IsVisible = true;
                onStepChanged(true);
            }
            else if (CurrentBookingStep is BookingConfirmationStepType.Compliance)
            {
                // Compliance to Payment follows the same pattern with the compliance checks.
                var isValid = _context.ValidateCompliance();

                if (!isValid)
                {
                    return;
                }

                ComplianceStep.Status = StepStatus.Completed;
                ComplianceStep.IsVisible = false;

                CurrentBookingStep = BookingConfirmationStepType.Payment;

                PaymentStep.Status = StepStatus.InProgress;
                PaymentStep.IsVisible = true;
                onStepChanged(true);
            }
            else if (CurrentBookingStep is BookingConfirmationStepType.Payment)
            {
                // Payment to Finalise; the continue button text becomes "Submit" for the last
                // step.
                var isValid = _context.ValidatePayment();

                if (!isValid)
                {
                    return;
                }

                PaymentStep.Status = StepStatus.Completed;
                PaymentStep.IsVisible = false;

                CurrentBookingStep = BookingConfirmationStepType.Finalise;

                FinaliseStep.Status = StepStatus.InProgress;
                FinaliseStep.IsVisible = true;
                onStepChanged(true, "Submit");
            }
            else if (CurrentBookingStep is BookingConfirmationStepType.Finalise)
            {
                // On Finalise the full validation runs here, and submitBookingAction runs it again
                // before sending.
                var isValid = _context.Validate();

                if (!isValid)
                {
                    return;
                }

                await submitBookingAction();
            }

            // The counter follows the step that is current after the move: 100 for Summary up to
            // 400 for Finalise; any other step keeps the old value.
            _progressCounter = CurrentBookingStep switch
            {
                BookingConfirmationStepType.Summary => 100,
                BookingConfirmationStepType.Compliance => 200,
                BookingConfirmationStepType.Payment => 300,
                BookingConfirmationStepType.Finalise => 400,
                _ => _progressCounter
            };
        }

        /// <summary>
        /// Moves back one step, resetting the left step's indicator to NotStarted and hidden and
        /// showing the earlier step as in progress.
        /// </summary>
        private void goToPreviousSectionAction()
        {
            // On Summary there is no earlier step, so nothing changes.
            if (CurrentBookingStep is BookingConfirmationStepType.Summary)
            {
            }
            else if (CurrentBookingStep is BookingConfirmationStepType.Compliance)
            {
                // Going back to Summary disables the previous button again through
                // onStepChanged(false).
                _progressCounter = 25;
                //Revert Status Indicator
                ComplianceStep.Status = StepStatus.NotStarted;
                ComplianceStep.IsVisible = false;

                //Show new section
                CurrentBookingStep = BookingConfirmationStepType.Summary;

                SummaryStep.Status = StepStatus.InProgress;
                SummaryStep.IsVisible = true;
                onStepChanged(false);
            }
            else if (CurrentBookingStep is BookingConfirmationStepType.Payment)
            {
                _progressCounter = 75;
                PaymentStep.Status = StepStatus.NotStarted;
                PaymentStep.IsVisible = false;

                CurrentBookingStep = BookingConfirmationStepType.Compliance;

                ComplianceStep.Status = StepStatus.InProgress;
                ComplianceStep.IsVisible = true;

                onStepChanged(true);
            }
            else if (CurrentBookingStep is BookingConfirmationStepType.Finalise)
            {
                _progressCounter = 100;

                FinaliseStep.Status = StepStatus.NotStarted;
                FinaliseStep.IsVisible = false;

                CurrentBookingStep = BookingConfirmationStepType.Payment;

                PaymentStep.Status = StepStatus.InProgress;
                PaymentStep.IsVisible = true;

                onStepChanged(true);
            }
        }

        /// <summary>
        /// Updates the continue text and the previous button flag, then raises CanExecuteChanged on
        /// both commands so the buttons re-read their state.
        /// </summary>
        private void onStepChanged(bool previousButtonEnabled, string continueText = "Next")
        {
            ContinueButtonText = continueText;
            PreviousStepButtonEnabled = previousButtonEnabled;
            GoToNextSectionClickCommand.RaiseCanExecuteChanged();
            GoToPreviousSectionClickCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Shows the missed-savings options for an air option and, when one is chosen, makes the
        /// matching ticket the option's selected ticket.
        /// </summary>
        private async void selectMissedSavingsAction(ITravelSearchOption item)
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            // Only air search options have missed savings; other options are ignored.
            if (item is IAirSearchOption airSearchOption)
            {
                var dialogParameters = new DialogParameters
                {
                    {"SelectAirSearchOption", airSearchOption}
                };

                LoggingManager.Current.AddActionBreadcrumb("Missed Savings Dialog");

                var result = await _dialogService.ShowDialogAsync("AirMissedSavingsDialog", dialogParameters);

                // A missing or null saving leaves the selected ticket unchanged.
                if (result.Parameters.TryGetValue("SelectedMissedSaving", out Models.DataModels.Travel.MissedSavings.MissedSaving saving))
                {
                    if (saving is null) return;

                    // The ticket is found by the option's segment plus the saving's fare id,
                    // flight id and key; no match leaves the selection as it was.
                    var selectedTicket = BookingManager.Current.GetTicketOptionByKeys(
                        airSearchOption.SegmentGuid, saving.FareId,
                        saving.FlightId, saving.Key);

                    if (selectedTicket is null) return;

                    airSearchOption.SelectedTicket = selectedTicket;
                    // The new ticket may change the policy result and the savings, so both checks
                    // run again; the trip total is not recomputed here but nextButtonAction
                    // recomputes it when leaving Summary.
                    await handlePolicyBreachAndMissedSavings();
                }
            }
        }

        /// <summary>
        /// Sets TripLength to the whole days between the earliest departure and the latest return,
        /// falling back to the latest departure when no option has a return date.
        /// </summary>
        private void calculateTripDuration()
        {
            if (SearchOptions.Value is null) return;

            // The option with the latest departure decides which branch runs.
            var searchOption = SearchOptions.Value.OrderByDescending(x => x.DepartureDate).FirstOrDefault();

            if (searchOption is null) return;

            // If that option is multi-city, only its own legs are measured, not the other search
            // options.
            if (searchOption is MultiCityAirTicketSearchOption multiCitySearchOption)
            {
                var firstDepartureDate = multiCitySearchOption.TicketSearchOption.OrderByDescending(x => x.DepartureDate).Min(x => x.DepartureDate);
                var lastReturnDate = multiCitySearchOption.TicketSearchOption.OrderByDescending(x => x.ReturnDate)
                    .Max(x => x.ReturnDate) ?? multiCitySearchOption.TicketSearchOption.OrderByDescending(x => x.DepartureDate).Max(x => x.DepartureDate);

                // The Days part of a TimeSpan drops partial days: departing on the 3rd at 08:00
                // and returning on the 7th at 06:00 gives 3 days 22 hours, so TripLength is 3.
                TripLength = (lastReturnDate - firstDepartureDate).Days;
            }
            else
            {
                // For other options the dates span all search options together.
                var firstDepartureDate = SearchOptions.Value.OrderByDescending(x => x.DepartureDate).Min(x => x.DepartureDate);
                var lastReturnDate = SearchOptions.Value.OrderByDescending(x => x.ReturnDate)
                    .Max(x => x.ReturnDate) ?? SearchOptions.Value.OrderByDescending(x => x.DepartureDate).Max(x => x.DepartureDate);

                TripLength = (lastReturnDate - firstDepartureDate).Days;
            }
        }

        /// <summary>
        /// Adds up the selected air tickets into TripTotal in the session's currency; with no
        /// search options the total is left at its initial values.
        /// </summary>
        private void calculateTripTotal()
        {
            var total = new Total { CurrencyCode = _context.TravelSession?.CurrencyCode };

            if (SearchOptions.Value is null)
            {
                TripTotal = total;
            }
            else
            {
                foreach (var option in SearchOptions.Value)
                {
                    // Only air options count, and only those with a selected ticket.
                    if (option is not IAirSearchOption airSearchOption) continue;

                    if (airSearchOption.SelectedTicket is not null)
                    {
                        // Only the first fare of each ticket is added. For example, two tickets at
                        // 100 and 120 excluding tax and 115 and 138 including tax give 220 and
                        // 253.
                        total.TotalExcl += airSearchOption.SelectedTicket.Fares.First().TotalFare.TotalExcl;
                        total.TotalIncl += airSearchOption.SelectedTicket.Fares.First().TotalFare.TotalIncl;
                    }
                }

                // Tax is derived rather than summed: 253 - 220 = 33 in that example.
                total.Tax = total.TotalIncl - total.TotalExcl;

                TripTotal = total;
            }
        }

        /// <summary>
        /// Loads approval flows and booking comment rules together, then builds the comment fields,
        /// policy and missed-savings fields, and approver fields from them.
        /// </summary>
        private async Task retrieveBookingSetup()
        {
            var travelFlowsTask = _approvalRepository.GetTravelFlowsByCompanyAndBusinessUnit(_context.TravelSession.CompanyId, _context.TravelSession.BusinessUnitId);
            var commentsResultTask = _cartCompanyRepository.GetComments(true, CommentRequiredType.Booking);
            // Both requests run at once, so .Result below reads finished tasks and does not block.
            await Task.WhenAll(travelFlowsTask, commentsResultTask);

            var travelFlows = travelFlowsTask.Result;
            var commentsResult = commentsResultTask.Result;

            // A failed request offers a retry, which reruns this whole method, or else navigates
            // back; both failure checks come before any field is added, so a retry does not add
            // duplicate entries.
            if (travelFlows.HasFailed)
            {
                //unable to retrieve approvals/comments
                var shouldRetry = await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Alert),
                    LocalizationHelper.Localize(LocalizationKey.error_genericBookingApprovals),
                    LocalizationHelper.Localize(LocalizationKey.TryAgain),
                    LocalizationHelper.Localize(LocalizationKey.Cancel));

                if (shouldRetry)
                {
                    await retrieveBookingSetup();
                    return;
                }

                await NavigationService.GoBackAsync();
                return;
            }

            if (commentsResult.HasFailed)
            {
                //unable to retrieve approvals/comments
                var shouldRetry = await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Alert),
                    LocalizationHelper.Localize(LocalizationKey.error_genericBookingApprovals),
                    LocalizationHelper.Localize(LocalizationKey.TryAgain),
                    LocalizationHelper.Localize(LocalizationKey.Cancel));

                if (shouldRetry)
                {
                    await retrieveBookingSetup();
                    return;
                }

                await NavigationService.GoBackAsync();
                return;
            }

            // From here on the rules are kept for later calls of
            // handlePolicyBreachAndMissedSavings.
            _allComments = commentsResult.Data;

            // Only the first rule of each fixed type is used; a missing rule leaves the context's
            // existing field in place.
            var reasonForTravel = _allComments.FirstOrDefault(x => x.Type == CommentType.ReasonForTravel);
            if (reasonForTravel is not null)
            {
                ReasonForTravel = _context.CreateCommentField(reasonForTravel, reasonForTravel.GroupLink);
            }

            var notesToApprover = _allComments.FirstOrDefault(x => x.Type == CommentType.NotesToApprover);
            if (notesToApprover is not null)
            {
                NotesToApprover = _context.CreateCommentField(notesToApprover, notesToApprover.GroupLink);

                HasNotesToApprover = true;
            }

            var acceptVisaCovidRequirements = _allComments.FirstOrDefault(x => x.Type == CommentType.AcceptVisaAndCovidRequirements);
            if (acceptVisaCovidRequirements is not null)
            {
                CovidAndVisaTerms = _context.CreateCommentField(acceptVisaCovidRequirements, acceptVisaCovidRequirements.GroupLink);
            }

            // Runs once the rules are stored, so policy breach and missed savings rules can be
            // found.
            await handlePolicyBreachAndMissedSavings();

            // Both numbered ranges of additional comment types are taken, 01 to 20 and 21 to 50.
            var additionalComments = _allComments
                .Where(x => (x.Type >= CommentType.AdditionalComment01 && x.Type <= CommentType.AdditionalComment20)
                            || (x.Type >= CommentType.AdditionalComment21 && x.Type <= CommentType.AdditionalComment50))
                .ToList();

            // Fields whose created Value is null are skipped and never shown.
            foreach (var comment in additionalComments.Select(rule => _context.CreateCommentField(rule, rule.GroupLink))
                         .Where(comment => comment.Value is not null))
            {
                AdditionalComments.Add(comment);
            }

            // Each approval flow becomes a field whose click opens selectApproverAction; flows the
            // context cannot turn into a field are skipped.
            foreach (var type in travelFlows.Data)
            {
                var field = _context.CreateFlowType(type);

                if (field is null) continue;

                field.Value.ClickCommand = SelectApproverClickCommand;

                ApprovalComments.Add(field);
            }

            // The Has flags only go to true here; they are never set back to false.
            if (ApprovalComments.Count > 0)
            {
                HasApprovalComments = true;
            }

            if (AdditionalComments.Count > 0)
            {
                HasComments = true;
            }
        }

        /// <summary>
        /// Refreshes per-ticket properties in the context, then attaches a policy breach reason to
        /// out-of-policy air options and a missed savings reason to options that have savings. It
        /// is called at setup, after a missed saving is chosen, and on return with a reselected
        /// ticket.
        /// </summary>
        private async Task handlePolicyBreachAndMissedSavings()
        {
            // Runs first so the selected tickets' properties are current before IsInPolicy is
            // read.
            _context.SetTicketOptionProperties();
            var policyBreachReason = _allComments.FirstOrDefault(x => x.Type == CommentType.ReasonForPolicyBreach);

            // With no search options only the context refresh above takes place.
            if (SearchOptions.Value is null) return;

            if (policyBreachReason is not null)
            {
                foreach (var option in SearchOptions.Value)
                {
                    if (option is not IAirSearchOption airOption) continue;

                    // An option back in policy has its breach field removed so it no longer needs
                    // a reason.
                    airOption.IsInPolicy = airOption.SelectedTicket.IsInPolicy();

                    if (airOption.IsInPolicy)
                    {
                        airOption.PolicyBreach = null;
                    }
                    else
                    {
                        // An existing breach field is kept, so text the user already entered
                        // survives a rerun.
                        if (option.PolicyBreach is not null) continue;

                        var comment = _context.CreateCommentField(policyBreachReason, policyBreachReason.GroupLink);
                        option.PolicyBreach = comment;
                    }
                }
            }

            var missedSavingsReason = _allComments.FirstOrDefault(x => x.Type == CommentType.MissedSavingsReason);

            if (missedSavingsReason is not null)
            {
                foreach (var searchOption in SearchOptions.Value)
                {
                    if (searchOption is not IAirSearchOption airOption) continue;

                    // Savings are requested for one air option after another; a failed or empty
                    // reply leaves that option as it was.
                    var missedSavings = await _travelRepository.RequestAirMissedSavings(airOption);

                    if (missedSavings.HasFailed || missedSavings.Data is null) continue;

                    airOption.MissedSavingsOptions = missedSavings.Data;

                    // When savings are hidden or there are none, the field is removed so no missed
                    // savings reason is required.
                    if (!missedSavings.Data.Show || !missedSavings.Data.HasSavings)
                    {
                        airOption.HasMissedSavings = false;
                        airOption.MissedSavings = null; //Ensure no missed savings validation
                        continue;
                    }

                    // The option gets the command that opens the missed-savings dialog for it.
                    airOption.SelectMissedSavingsClickCommand = SelectMissedSavingsClickCommand;
                    airOption.HasMissedSavings = true;

                    // A new reason field is created on each run, replacing any previous one for
                    // this option.
                    var comment = _context.CreateCommentField(missedSavingsReason, missedSavingsReason.GroupLink);
                    airOption.MissedSavings = comment;
                }
            }
        }

        /// <summary>
        /// Stores the parameters and, when they contain ReselectTicketOption, reruns the policy and
        /// missed-savings checks for the current ticket choices.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            NavigationParameters = parameters;

            if (NavigationParameters.ContainsKey("ReselectTicketOption"))
            {
                await handlePolicyBreachAndMissedSavings();
            }
        }
    }
}
