/*
 * Drives a page that submits a cart for approval. It reads ApprovalDetails from the navigation
 * parameters and, for expense details, loads the approval flow types for the company and business
 * unit, then sorts them into required and optional flows. The page's notes, flow and acceptance
 * properties all read and write fields of one SubmitApprovalContext, so whatever the user edits is
 * what Validate checks and what SubmitForApproval sends. Each flow's click command opens a picker
 * to choose an approver, and the clear command removes that choice. Setup runs from OnViewCreated
 * and fills Details and the flows before any submit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Navigation;
using Prism.Services;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using Enums = ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.Approvals;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Navigation;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.ViewModels.Approvals.Submit
{
    /// <summary>
    /// Page model behind the submit-for-approval screen; the flags ShowRequiredFlows,
    /// ShowOptionFlows, ShowSubmitApproval and ShowErrorMessage are set during setup and drive what
    /// the view displays.
    /// </summary>
    public class SubmitForApprovalViewModel : ValdaDorViewModelBase
    {
        private readonly IApprovalRepository _approvalRepository;
        private readonly IAuthRepository _authRepository;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Owned by this view model and created once in the constructor; the bindable properties
        /// below pass its fields by ref, so the context is the single store for user input.
        /// </summary>
        private readonly SubmitApprovalContext _context;

        /// <summary>
        /// Flow type Ids that setupExpenseApproval compares against each loaded flow's Id to apply
        /// special rules; any other Id is added without changes.
        /// </summary>
        private const int AuditApprovalFlowId = 66;
        private const int LateClaimsFlowId = 68;
        private const int NoReceiptFlowId = 69;
        
        /// <summary>
        /// Commands are built here so they exist before the view binds. The context is created
        /// after them, which is fine because the command handlers read it only when invoked.
        /// </summary>
        public SubmitForApprovalViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IApprovalRepository approvalRepository, IAuthRepository authRepository, IDialogService dialogService) : base(navigationService, pageDialogService)
        {
            _approvalRepository = approvalRepository;
            _authRepository = authRepository;
            _dialogService = dialogService;
            
            SubmitApprovalClickCommand = new DelegateCommand(submitApprovalAction);
            SelectApproverClickCommand = new DelegateCommand<ApprovalFlow>(selectApproverAction);
            ClearApproverValueClickCommand = new DelegateCommand<ApprovalFlow>(clearApproverValueAction);
            
            _context = new SubmitApprovalContext();
        }

        #region Properties

        private bool _showOptionFlows;

        public bool ShowOptionFlows
        {
            get => _showOptionFlows;
            set => SetProperty(ref _showOptionFlows, value);
        }

        private bool _showRequiredFlows;

        public bool ShowRequiredFlows
        {
            get => _showRequiredFlows;
            set => SetProperty(ref _showRequiredFlows, value);
        }

        private bool _showSubmitApproval;

        public bool ShowSubmitApproval
        {
            get => _showSubmitApproval;
            set => SetProperty(ref _showSubmitApproval, value);
        }

        private bool _showErrorMessage;

        public bool ShowErrorMessage
        {
            get => _showErrorMessage;
            set => SetProperty(ref _showErrorMessage, value);
        }

        private string _errorMessage;

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        private ApprovalDetails _details;

        public ApprovalDetails Details
        {
            get => _details;
            // Set only by viewSetup from the navigation parameter; submitApprovalAction reads it
            // to choose the analytics event and to return CartId and Reference.
            private set => SetProperty(ref _details, value);
        }

        public ValidatableObject<string> NotesToApprover
        {
            get => _context.NotesToApprover;
            // SetProperty writes straight into the context field through ref, so no copy has to be
            // synced back before Validate or submit.
            set => SetProperty(ref _context.NotesToApprover, value);
        }

        public ObservableCollection<ApprovalFlowTypeValidatableObject> RequiredFlows
        {
            get => _context.RequiredFlows;
            set => SetProperty(ref _context.RequiredFlows, value);
        }

        public ObservableCollection<ApprovalFlowTypeValidatableObject> AdditionalFlows
        {
            get => _context.OptionalFlows;
            // Exposed as AdditionalFlows but backed by the context's OptionalFlows field.
            set => SetProperty(ref _context.OptionalFlows, value);
        }
        
        public ValidatableObject<bool> AcceptedSubmission
        {
            get => _context.AcceptedSubmission;
            set => SetProperty(ref _context.AcceptedSubmission, value);
        }
        #endregion

        #region Commands

        public DelegateCommand SubmitApprovalClickCommand { get; }
        private DelegateCommand<ApprovalFlow> SelectApproverClickCommand { get; }
        public DelegateCommand<ApprovalFlow> ClearApproverValueClickCommand { get; }

        /// <summary>
        /// Async void because it runs as a command handler, so exceptions from the repository are
        /// not returned to any caller. Validation failure returns silently, leaving the context's
        /// validatable objects to show their own errors.
        /// </summary>
        private async void submitApprovalAction()
        {
            var isValid = _context.Validate();
            if (!isValid) return;
            
            ChangeContentStatus(Enums.LoadingStatus.Loading);
            
            var response = await _approvalRepository.SubmitForApproval(_context);

            // The loading state is cleared before the failure check, so the page returns to its
            // content whether or not the request succeeds.
            ChangeContentStatus(Enums.LoadingStatus.ShowContent);
            
            // On failure the user stays on this page and can retry; the server's UserMessage is
            // shown as is.
            if (response.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Oops),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                return;
            }
            
            // Picks the event name by the runtime type of Details: an ExpenseApprovalDetails logs
            // the expense event, and anything else, including null, logs the general one.
            LogAnalyticsEvent(Details is ExpenseApprovalDetails ? "Approval-ExpenseSubmitForApproval-Request" : "Approval-GeneralSubmitForApproval-Request");
            
            await PageDialogService.DisplayAlertAsync(
                LocalizationHelper.Localize(LocalizationKey.Success),
                LocalizationHelper.Localize(LocalizationKey.SuccessfullySubmittedForApproval), LocalizationHelper.Localize(LocalizationKey.System_Ok));

            // Returns to the previous page with RequiresRefresh plus the cart Id and reference,
            // which become null if Details is null.
            await NavigationService.GoBackAsync(
                new NavigationParameters
                {
                    { "RequiresRefresh", true },
                    { "CartId", Details?.CartId },
                    { "CartReference", Details?.Reference }
                });
        }
        
        /// <summary>
        /// Picks an approver for one flow. If the flow already lists candidate users, the picker
        /// shows only that list; otherwise it searches cart approvers scoped to the logged-in
        /// user's company, the business unit and the cart.
        /// </summary>
        private async void selectApproverAction(ApprovalFlow item)
        {
            // Stops a second tap from stacking another picker dialog on top of one already
            // showing.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;
            
            var parameters = new DialogParameters();
            // The null check comes first, so a null item never reaches Users.Count and falls
            // through to the search path.
            if (item != null && item.Users.Count > 0)
            {
                parameters.Add("PickerOptions", new ApprovalUserListOptions()
                {
                    ItemType = ValuePickerItemType.PopulatedApprovalUsers,
                    DefaultList = new ObservableCollection<Abstractions.Picker.IPickerValue>(item.Users),
                    UseDefaultList = true,
                });
                LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
                var resultSaveDialog = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", parameters);
                var userResult = resultSaveDialog;
                // The selection is applied only if the dialog returned a PickerResult whose Value
                // is an ApprovalUser; cancelling or any other result leaves SelectedUser
                // unchanged.
                if (userResult.Parameters.ContainsKey("SelectedPickerResult") &&
                    userResult.Parameters["SelectedPickerResult"] is PickerResult userPickerResult &&
                    userPickerResult.Value is ApprovalUser user)
                {
                    item.SelectedUser = user;
                }
                // Returns here so the preset-list path never calls the login lookup below.
                return;
            }
            
            // The logged-in user supplies the CompanyId for the approver search; if this lookup
            // fails, the page treats the session as expired.
            var loginResult = await _authRepository.GetLoggedInUser();

            if (loginResult.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Title_NotLoggedIn),
                    LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                
                await NavigationHandler.NavigateToLogin(NavigationService);
                return;
            }
            
            // Missing values fall back to 0. For example, with no Details, both BusinessUnitId and
            // CartId are sent as 0. IsMultiSelect is false, so a single Approver is expected back.
            parameters.Add("PickerOptions", new CartApproverSearchOptions()
            {
                ItemType = ValuePickerItemType.CartApprovers,
                CompanyId = loginResult.CurrentLoggedInUser?.Company.Id ?? 0, 
                BusinessUnitId = Details?.BusinessUnit ?? 0, 
                CartId = Details?.CartId ?? 0,
                IsMultiSelect = false
            });
            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", parameters);
            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult &&
                pickerResult.Value is Approver approver)
            {
                // A search result is an Approver, not an ApprovalUser, so it is mapped across: Id
                // and the display name are copied, MaxLimitValue becomes null and BUnitCompanyId
                // becomes -1. A null item discards the choice.
                if(item!=null)
                    item.SelectedUser = new ApprovalUser
                    {
                        Id = approver.Id,
                        Name = approver.DisplayValue,
                        MaxLimitValue = null,
                        BUnitCompanyId = -1
                    };
            }
            
        }

        /// <summary>
        /// Matches by flow Id and clears the selection and the clear button on the first match in
        /// each list. Both lists are searched, so a flow with that Id is cleared in each list it
        /// appears in. A null item changes nothing.
        /// </summary>
        private void clearApproverValueAction(ApprovalFlow item)
        {
            foreach (var flow in RequiredFlows)
                if (item != null && flow.Value.Id == item.Id)
                {
                    flow.Value.SelectedUser = null;
                    flow.Value.IsClearVisible = false;
                    break;
                }

            foreach (var flow in AdditionalFlows)
                if (item != null && flow.Value.Id == item.Id)
                {
                    flow.Value.SelectedUser = null;
                    flow.Value.IsClearVisible = false;
                    break;
                }
        }
        #endregion

        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// Order matters: the title and loading state are set first, and ShowSubmitApproval is set
        /// true before the expense rules run, since those rules may turn it off again.
        /// </summary>
        private async Task viewSetup()
        {
            SetPageTitle();
            ChangeContentStatus(Enums.LoadingStatus.Loading);
            ShowSubmitApproval = true;

            // A missing key and a value of the wrong type are handled apart, but both show the
            // same alert and leave the page.
            if (!NavigationParameters.ContainsKey("ApprovalDetails"))
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Oops),
                    LocalizationHelper.Localize(LocalizationKey.Error_GeneralMissingParameters), 
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                await NavigationService.GoBackAsync();
                return;
            }

            if (!NavigationParameters.TryGetValue<ApprovalDetails>("ApprovalDetails", out var approvalDetails))
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Oops),
                    LocalizationHelper.Localize(LocalizationKey.Error_GeneralMissingParameters), 
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                await NavigationService.GoBackAsync();
                return;
            }
            
            Details = approvalDetails;

            // Only expense details have extra setup; for any other ApprovalDetails type the flow
            // lists stay as the context holds them.
            switch (Details)
            {
                case ExpenseApprovalDetails expenseApprovalDetails:
                    await setupExpenseApproval(expenseApprovalDetails);
                    break;
            }
            
            ChangeContentStatus(Enums.LoadingStatus.ShowContent);
        }

        /// <summary>
        /// An empty or null title falls back to the fixed "Submit for Approval" text.
        /// </summary>
        public override void SetPageTitle(string pageTitle="")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Submit for Approval";
                
            }
            else
            {
                PageTitle = pageTitle;
            }
        }

        /// <summary>
        /// Loads the flow types and applies per-type rules to the cart's items, then splits each
        /// created field into required or optional by IsMandatory. Flows are gathered in temporary
        /// lists and the observable collections are replaced once at the end.
        /// </summary>
        private async Task setupExpenseApproval(ExpenseApprovalDetails expenseApproval)
        {
            var expenseFlows =
                await _approvalRepository.GetExpenseFlowsByCompanyAndBusinessUnit(expenseApproval.CompanyId,
                    expenseApproval.BusinessUnit);

            // A failed lookup shows the missing-parameters message and leaves the page rather than
            // showing an empty form.
            if (expenseFlows.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Oops),
                    LocalizationHelper.Localize(LocalizationKey.Error_GeneralMissingParameters),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                await NavigationService.GoBackAsync();
                return;
            }

            // Stored before the empty-list return so that a submission with no flows still carries
            // the reference.
            _context.SetApprovalDetails(expenseApproval.Reference);

            // A null Data makes this comparison false, so execution goes on, skips the loop, and
            // ends with both lists empty and both Show flags false.
            if (expenseFlows.Data?.Count == 0)
            {
                ChangeContentStatus(Enums.LoadingStatus.ShowContent);
                return;
            }

            var tempRequiredFlows = new List<ApprovalFlowTypeValidatableObject>();
            var tempOptionalFlows = new List<ApprovalFlowTypeValidatableObject>();

            if (expenseFlows.Data != null)
            {
                foreach (var type in expenseFlows.Data)
                {
                    if (type.Id == LateClaimsFlowId)
                    {
                        // The late-claim rule applies only when a positive day allowance is set;
                        // with 0 or less, this flow type passes through unchanged.
                        if (expenseApproval.Permissions.LateClaimAmountOfDaysAllowed > 0)
                        {
                            var hasLateClaims = false;
                            foreach (var item in expenseApproval.Cart.Items)
                            {
                                // An item is late when its slip date is on or before now minus the
                                // allowance. Example: with 30 days allowed, a slip dated 40 days
                                // ago is not after the cutoff, so hasLateClaims becomes true and
                                // the loop stops.
                                if (item.SlipDate > DateTime.Now.AddDays(-expenseApproval.Permissions.LateClaimAmountOfDaysAllowed))
                                {
                                    continue;
                                }

                                hasLateClaims = true;
                                break;
                            }

                            // If the flow is active, late items make it mandatory and show the
                            // warning, and with no late items it is deactivated. If the flow is
                            // inactive, late items hide the submit button, since no approval route
                            // for them exists.
                            if (type.IsActive)
                            {
                                if (hasLateClaims)
                                {
                                    type.IsMandatory = true;
                                    ShowErrorMessage = true;
                                    ErrorMessage =
                                        $"There are late items in this Claim. Claims are restricted to a maximum of {expenseApproval.Permissions.LateClaimAmountOfDaysAllowed} day(s) old";
                                }
                                else
                                {
                                    type.IsMandatory = false;
                                }

                                if (!type.IsMandatory)
                                    type.IsActive = false;
                            }
                            else
                            {
                                if (hasLateClaims)
                                {
                                    ShowSubmitApproval = false;
                                    ShowErrorMessage = true;
                                    ErrorMessage =
                                        $"There are late items in this Claim. Claims are restricted to a maximum of {expenseApproval.Permissions.LateClaimAmountOfDaysAllowed} day(s) old";
                                }
                            }
                        }
                    }
                    
                    // Audit approval is called for when any item's category has AlwaysAudit and
                    // the item's LocalAmount is at least the category's AuditValue; one such item
                    // is enough.
                    if (type.IsActive && type.Id == AuditApprovalFlowId)
                    {
                        var shouldHaveAuditApproval = false;
                        foreach (var item in expenseApproval.Cart.Items)
                        {
                            if (item.Category.AlwaysAudit && item.LocalAmount >= item.Category.AuditValue)
                            {
                                shouldHaveAuditApproval = true;
                                break;
                            }
                        }

                        // When no audit is called for, the audit flow is hidden from both lists'
                        // visibility checks but still added, so it is not shown on screen.
                        if (!shouldHaveAuditApproval)
                            type.IsShowing = false;
                    }

                    if (type.Id == NoReceiptFlowId)
                    {
                        // An item counts as missing a receipt only if its category allows
                        // no-receipt claims, it has no attachments, and its NoReceiptReason is
                        // null or empty.
                        var hasNoReceiptClaims = false;
                        foreach (var item in expenseApproval.Cart.Items)
                        {
                            if (!item.Category.IsNoReceiptEnabled)
                            {
                                continue;
                            }

                            if (item.Attachments.Count > 0)
                            {
                                continue;
                            }

                            if (!string.IsNullOrEmpty(item.NoReceiptReason))
                            {
                                continue;
                            }

                            hasNoReceiptClaims = true;
                            break;
                        }

                        // Same pattern as late claims: an active flow becomes mandatory only when
                        // such items exist and is otherwise deactivated; an inactive flow with
                        // such items blocks submission with an error.
                        if (type.IsActive)
                        {
                            type.IsMandatory = hasNoReceiptClaims;
                            if (!type.IsMandatory)
                                type.IsActive = false;
                        }
                        else
                        {
                            if (hasNoReceiptClaims)
                            {
                                ShowSubmitApproval = false;
                                ShowErrorMessage = true;
                                ErrorMessage = "Please select a slip to attach to your claim or provide a reason for no receipt provided";
                            }
                        }
                    }

                    // The context builds the validatable field; a null result drops this flow type
                    // from both lists.
                    var field = _context.CreateFlowType(type);

                    if (field == null)
                        continue;

                    // Every created field gets the same select-approver command, and the tapped
                    // flow is passed in as the command parameter.
                    field.Value.ClickCommand = SelectApproverClickCommand;
                    if (field.Value.IsMandatory)
                        tempRequiredFlows.Add(field);
                    else if (!field.Value.IsMandatory)
                        tempOptionalFlows.Add(field);
                }
            }

            RequiredFlows = new ObservableCollection<ApprovalFlowTypeValidatableObject>(tempRequiredFlows);
            AdditionalFlows = new ObservableCollection<ApprovalFlowTypeValidatableObject>(tempOptionalFlows);

            // The sections are shown only if at least one flow in them is both showing and active.
            // Deactivated or hidden flows stay in the collections but do not make their section
            // visible.
            ShowOptionFlows = AdditionalFlows.Any(x => x.Value.IsShowing && x.Value.IsActive);
            ShowRequiredFlows = RequiredFlows.Any(x => x.Value.IsShowing && x.Value.IsActive);
        }
    }
}
