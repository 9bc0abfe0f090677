/*
 * Loads one expense claim, identified by the cart id and reference in the navigation parameters,
 * and drives its detail screen: listing items, editing the claim's default cost-center split,
 * adding items, submitting for approval and opening the approval web page. viewSetup runs when the
 * view is created, and refreshDataAction repeats the same fetch later. Both store the cart in the
 * shared context and then derive the screen flags in order: cost-center buttons, then status, then
 * card-recon overrides, then permissions. Every cost-center change spreads 100 percent across the
 * chosen centers with the same loop before the split is stored or saved. A refresh request
 * arriving in OnNavigatedTo triggers a reload, and the flag is passed on to the next page when
 * this one is left.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Helpers;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Detail;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Navigation;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Navigation;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;

namespace ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Detail
{
    /// <summary>
    /// View model for the claim detail page; it holds no claim data itself beyond the context, the
    /// stored cart id and the sector of the claim's first item.
    /// </summary>
    public class ClaimDetailOverviewViewModel : Base.ViewModel.ValdaDorViewModelBase
    {
        private readonly IExpenseRepository _expenseRepository;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Cart id read from navigation parameters in viewSetup and OnNavigatedTo; every reload
        /// fetches it, and addItemToClaimAction passes it on as an int.
        /// </summary>
        private int _cartId;

        /// <summary>
        /// Shared context whose ClaimDetails field backs the ClaimDetails property, so the cart is
        /// read and written through it.
        /// </summary>
        private readonly ClaimDetailOverviewContext _context;
        /// <summary>
        /// Sector of the item with the lowest ItemNumber; it is assigned only when the cart has
        /// items, and addItemToClaimAction does nothing while it is null.
        /// </summary>
        private Sector _claimSector;

        /// <summary>
        /// Taken from incoming navigation parameters in OnNavigatedTo; while true it makes
        /// OnNavigatedFrom pass the refresh request to the next page.
        /// </summary>
        private bool _requiresRefresh = false;

        /// <summary>
        /// Set once a receipt handed to this screen has opened the add-item page, so that later
        /// reloads do not open it again.
        /// </summary>
        private bool _receiptNavigationDone = false;
        #region Public Properties
        public ExpenseCart ClaimDetails
        {
            get => _context.ClaimDetails;
            // SetProperty takes the context's ClaimDetails by ref, which the language allows only
            // because it is a field of the context and not a property.
            private set => SetProperty(ref _context.ClaimDetails, value);
        }

        private bool _showUnsavedWarning;
        public bool ShowUnsavedWarning
        {
            get => _showUnsavedWarning;
            set => SetProperty(ref _showUnsavedWarning, value);
        }

        private bool _showCardReconMessage;
        public bool ShowCardReconMessage
        {
            get => _showCardReconMessage;
            set => SetProperty(ref _showCardReconMessage, value);
        }

        private bool _isEditingEnabled;
        public bool IsEditingEnabled
        {
            get => _isEditingEnabled;
            set => SetProperty(ref _isEditingEnabled, value);
        }

        private bool _isClaimApproved;
        public bool IsClaimApproved
        {
            get => _isClaimApproved;
            set => SetProperty(ref _isClaimApproved, value);
        }

        private bool _addButtonVisible;
        public bool AddButtonVisible
        {
            get => _addButtonVisible;
            set
            {
                // When the value changes, SetProperty raises a notification and the next line
                // raises a second one; when it is unchanged, only the next line raises, so
                // bindings hear about every assignment.
                if (_addButtonVisible != value)
                {
                    SetProperty(ref _addButtonVisible, value);
                }
                RaisePropertyChanged();  //required to force viewmodel command to trigger
            }
        }

        private bool _isCostCenterSaveEnabled;
        public bool IsCostCenterSaveEnabled
        {
            get => _isCostCenterSaveEnabled;
            set => SetProperty(ref _isCostCenterSaveEnabled, value);
        }

        private bool _isCostCenterAddEnabled;
        public bool IsCostCenterAddEnabled
        {
            get => _isCostCenterAddEnabled;
            set => SetProperty(ref _isCostCenterAddEnabled, value);
        }

        public DelegateCommand<ExpenseCartItem> SelectItemClickCommand { get; }
        public DelegateCommand<LoadingStatus?> RefreshDataClickCommand { get; }
        public DelegateCommand SelectCostCentersClickCommand { get; }
        public DelegateCommand<CostCenterAllocation> DeleteCostCentersClickCommand { get; }
        public DelegateCommand<IEnumerable<IPickerValue>> SaveCostCentersClickCommand { get; }
        public DelegateCommand AddItemToClaimClickCommand { get; }
        public DelegateCommand SubmitForApprovalClickCommand { get; }
        public DelegateCommand ViewApprovalClickCommand { get; }
        #endregion

        /// <summary>
        /// Wires every command to its private handler and sets the default title before any data is
        /// loaded.
        /// </summary>
        public ClaimDetailOverviewViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IExpenseRepository expenseRepository, IDialogService dialogService) : base(navigationService, pageDialogService)
        {
            _expenseRepository = expenseRepository;
            _dialogService = dialogService;
            _context = new ClaimDetailOverviewContext();

            SelectItemClickCommand = new DelegateCommand<ExpenseCartItem>(selectItemAction);
            RefreshDataClickCommand = new DelegateCommand<LoadingStatus?>(refreshDataAction);
            SelectCostCentersClickCommand = new DelegateCommand(editCostCentersAction);
            DeleteCostCentersClickCommand = new DelegateCommand<CostCenterAllocation>(deleteCostCentersAction);
            SaveCostCentersClickCommand = new DelegateCommand<IEnumerable<IPickerValue>>(saveCostCentersAction);
            AddItemToClaimClickCommand = new DelegateCommand(addItemToClaimAction);
            SubmitForApprovalClickCommand = new DelegateCommand(submitForApprovalAction);
            ViewApprovalClickCommand = new DelegateCommand(viewApproval);

            setupDefaultContext();
        }

        /// <summary>
        /// Runs the first load once the view exists, so navigation parameters are available to
        /// viewSetup.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        #region Private Methods

        private void setupDefaultContext()
        {
            // An empty title makes SetPageTitle fall back to its plain form until the reference is
            // known.
            SetPageTitle("");
        }

        /// <summary>
        /// First load of the claim; it needs both the cart id and the reference, sets the screen
        /// flags from the fetched cart and may open the add-item page straight away for a receipt.
        /// </summary>
        private async Task viewSetup()
        {
            var tempRef = string.Empty;
            ChangeContentStatus(LoadingStatus.Loading);

            // Both values must be present, with the cart id readable as an int; if either is
            // missing the user is told, a breadcrumb is logged and the page goes back without
            // loading.
            if (!(NavigationParameters.TryGetValue(ConstantHelper.NavigationParameters.CartId, out int cartId) && NavigationParameters.TryGetValue(ConstantHelper.NavigationParameters.CartReference, out tempRef)))
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), LocalizationHelper.Localize(LocalizationKey.MissingDataText), LocalizationHelper.Localize(LocalizationKey.Close));

                Services.Logging.LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Unable To Fetch Cart Id Or Reference");

                await NavigationService.GoBackAsync();
                return;
            }

            SetPageTitle(tempRef ?? "");
            _cartId = cartId;

            // A failure with no cached copy ends the load with NoContent, while a failure that
            // still has cached data shows an alert and carries on with that data.
            var result = await _expenseRepository.GetClaimDetail(_cartId, 0);
            if (result != null && result.HasFailed && !result.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), result.UserMessage, LocalizationHelper.Localize(LocalizationKey.Close));

                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            if (result != null && result.HasFailed && result.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), result.UserMessage, LocalizationHelper.Localize(LocalizationKey.Close));

            ShowUnsavedWarning = false;

            // ClaimDetails is replaced only when data came back, so a null Data keeps whatever
            // cart was already held.
            if (result.Data != null)
                ClaimDetails = result.Data;

            if (ClaimDetails != null && ClaimDetails.Items.Count > 0)
            {
                // The claim's sector comes from its lowest-numbered item; for ItemNumbers 3, 1 and
                // 2 it is item 1's sector, and on a tie FirstOrDefault takes the first match in
                // list order.
                var min = ClaimDetails.Items.Min(x => x.ItemNumber);
                var item = ClaimDetails.Items.FirstOrDefault(x => x.ItemNumber == min);
                _claimSector = item?.Sector;
            }

            // An existing split means the split can be saved but not added again; an empty split
            // reverses this. The status and card-recon checks below may still turn both off.
            if (ClaimDetails != null && ClaimDetails.DefaultAllocationSplit.Count > 0)
            {
                IsCostCenterSaveEnabled = true;
                IsCostCenterAddEnabled = false;
            }
            else
            {
                IsCostCenterSaveEnabled = false;
                IsCostCenterAddEnabled = true;
            }

            // Only Open and Rejected claims are editable. Any other status, including a missing
            // one, turns off editing, the add button and both cost-center buttons.
            if (ClaimDetails?.Status != null && ClaimDetails != null && (ClaimDetails.Status.Type == CartStatusType.Open || ClaimDetails.Status.Type == CartStatusType.Rejected))
            {
                IsEditingEnabled = true;
                AddButtonVisible = true;
                IsClaimApproved = false;
            }
            else
            {
                IsEditingEnabled = false;
                AddButtonVisible = false;
                IsClaimApproved = false;
                IsCostCenterSaveEnabled = false;
                IsCostCenterAddEnabled = false;
            }

            // IsClaimApproved was reset to false in both branches above, so it ends up true only
            // for an Approved status.
            if (ClaimDetails?.Status != null)
            {
                if (ClaimDetails != null && ClaimDetails.Status.Type == CartStatusType.Approved)
                {
                    IsClaimApproved = true;
                }
            }

            // A card-reconciliation claim overrides every earlier flag: nothing can be edited or
            // added, and the explanatory message is shown.
            if (ClaimDetails is { IsCardReconClaim: true })
            {
                IsCostCenterSaveEnabled = false;
                IsCostCenterAddEnabled = false;
                ShowCardReconMessage = true;
                IsEditingEnabled = false;
                AddButtonVisible = false;
                IsCostCenterSaveEnabled = false;
                IsCostCenterAddEnabled = false;
            }

            // Must run after the flags are set, because it reads IsEditingEnabled and can only
            // hide the add button, never show it.
            handlePermissions();

            // A receipt passed to this page opens the add-item page only when adding is allowed.
            // The flag is set before navigating so that refreshDataAction, which checks it, will
            // not open the page again.
            if (AddButtonVisible)
            {
                var isReceiptNavigation =
                    NavigationParameters.TryGetValue(ConstantHelper.NavigationParameters.ReceiptNavigation,
                        out ReceiptNavigationDetails receiptNavigation);
                if (isReceiptNavigation && receiptNavigation != null)
                {
                    if (ClaimDetails != null)
                    {
                        _receiptNavigationDone = true;
                        var navigationParams = new NavigationParameters
                        {
                            { ConstantHelper.NavigationParameters.Cart, ClaimDetails },
                            { ConstantHelper.NavigationParameters.CartId, ClaimDetails.Id.ToString() },
                            { ConstantHelper.NavigationParameters.Permissions, ClaimDetails.Permissions },
                            { ConstantHelper.NavigationParameters.ReceiptNavigation, receiptNavigation }
                        };

                        LoggingManager.Current.AddActionBreadcrumb("Expense Claim");

                        //Navigate to Create Expense Claim
                        await NavigationHandler.NavigateToPageAsync(NavigationService, ConstantHelper.NavigationUriPath.ExpenseClaimPage, 1, navigationParams, false, true);
                    }
                }
            }
            // Content is shown only when the cart has items; a loaded cart with no items still
            // gets NoContent.
            if (ClaimDetails != null && ClaimDetails.Items.Any())
            {
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            ChangeContentStatus(LoadingStatus.NoContent);
        }

        /// <summary>
        /// An empty or null title gives "Edit Claim"; a reference such as "R100" gives "Edit Claim:
        /// #R100".
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "Edit Claim";
            }
            else
                PageTitle = "Edit Claim: #" + pageTitle;
        }

        /// <summary>
        /// Opens an existing item for editing; items whose sector is missing or not ExpenseClaims
        /// are ignored without any message. The cart id is passed as a string here.
        /// </summary>
        private async void selectItemAction(ExpenseCartItem item)
        {
            if (item?.Sector is { Type: SectorType.ExpenseClaims } && ClaimDetails != null)
            {
                var navigationParams = new NavigationParameters
                {
                    {ConstantHelper.NavigationParameters.SelectedItem, item},
                    {ConstantHelper.NavigationParameters.Cart, ClaimDetails},
                    {ConstantHelper.NavigationParameters.CartId, ClaimDetails.Id.ToString()},
                    { ConstantHelper.NavigationParameters.Permissions, ClaimDetails.Permissions }
                };

                LoggingManager.Current.AddActionBreadcrumb("Expense Claim");

                await NavigationHandler.NavigateToPageAsync(NavigationService, ConstantHelper.NavigationUriPath.ExpenseClaimPage, navigationParams, false, true);
            }
        }

        /// <summary>
        /// Reloads the claim with the stored _cartId. The parameter picks the loading indicator, so
        /// a pull-to-refresh and a full reload look different. This mirrors the first load, except
        /// that IsClaimApproved is not updated.
        /// </summary>
        private async void refreshDataAction(LoadingStatus? status = LoadingStatus.PullToRefresh)
        {
            // A parameterless call uses the PullToRefresh default, but when the command runs with
            // a null parameter the handler receives null, and that null goes to
            // ChangeContentStatus.
            ChangeContentStatus(status);

            var result = await _expenseRepository.GetClaimDetail(_cartId, 0);
            if (result != null && result.HasFailed && !result.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), result.UserMessage, LocalizationHelper.Localize(LocalizationKey.Close));

                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            if (result != null && result.HasFailed && result.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), result.UserMessage, LocalizationHelper.Localize(LocalizationKey.Close));

            ShowUnsavedWarning = false;

            if (result.Data != null)
                ClaimDetails = result.Data;

            if (ClaimDetails != null && ClaimDetails.Items.Count > 0)
            {
                var min = ClaimDetails.Items.Min(x => x.ItemNumber);
                var item = ClaimDetails.Items.FirstOrDefault(x => x.ItemNumber == min);
                _claimSector = item?.Sector;
            }

            if (ClaimDetails != null && ClaimDetails.DefaultAllocationSplit.Count > 0)
            {
                IsCostCenterSaveEnabled = true;
                IsCostCenterAddEnabled = false;
            }
            else
            {
                IsCostCenterSaveEnabled = false;
                IsCostCenterAddEnabled = true;
            }

            // Unlike viewSetup, a missing status leaves the editing, add and cost-center flags as
            // the previous load left them instead of turning them off.
            if (ClaimDetails?.Status != null)
            {
                if (ClaimDetails != null && (ClaimDetails.Status.Type == CartStatusType.Open || ClaimDetails.Status.Type == CartStatusType.Rejected))
                {
                    IsEditingEnabled = true;
                    AddButtonVisible = true;
                }
                else
                {
                    IsEditingEnabled = false;
                    AddButtonVisible = false;
                    IsCostCenterSaveEnabled = false;
                    IsCostCenterAddEnabled = false;
                }
            }

            if (ClaimDetails is { IsCardReconClaim: true })
            {
                ShowCardReconMessage = true;
                IsEditingEnabled = false;
                AddButtonVisible = false;
                IsCostCenterSaveEnabled = false;
                IsCostCenterAddEnabled = false;
            }

            handlePermissions();

            // The extra _receiptNavigationDone check stops a refresh from opening the add-item
            // page again after viewSetup or an earlier refresh already did.
            if (AddButtonVisible && !_receiptNavigationDone)
            {
                var isReceiptNavigation =
                    NavigationParameters.TryGetValue(ConstantHelper.NavigationParameters.ReceiptNavigation,
                        out ReceiptNavigationDetails receiptNavigation);
                if (isReceiptNavigation && receiptNavigation != null)
                {
                    if (ClaimDetails != null)
                    {
                        _receiptNavigationDone = true;
                        var navigationParams = new NavigationParameters
                        {
                            { ConstantHelper.NavigationParameters.Cart, ClaimDetails },
                            { ConstantHelper.NavigationParameters.CartId, ClaimDetails.Id.ToString() },
                            { ConstantHelper.NavigationParameters.Permissions, ClaimDetails.Permissions },
                            { ConstantHelper.NavigationParameters.ReceiptNavigation, receiptNavigation }
                        };

                        LoggingManager.Current.AddActionBreadcrumb("Expense Claim");

                        //Navigate to Create Expense Claim
                        await NavigationHandler.NavigateToPageAsync(NavigationService, ConstantHelper.NavigationUriPath.ExpenseClaimPage, 1, navigationParams, false, true);
                    }
                }
            }
            if (ClaimDetails != null && ClaimDetails.Items.Any())
            {
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }
            ChangeContentStatus(LoadingStatus.NoContent);
        }

        /// <summary>
        /// Lets the user pick the claim's default cost centers in a multi-select picker, then
        /// spreads 100 percent evenly across them. The result stays local and unsaved until the
        /// save command runs.
        /// </summary>
        private async void editCostCentersAction()
        {
            // Returns at once if a dialog is already showing, so repeated taps cannot stack
            // pickers.
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            if (IsEditingEnabled)
            {
                // The picker starts from a copy of the current split, and the business unit id
                // falls back to -1 when the claim or its unit is missing.
                var navigationParams = new DialogParameters
                {
                    { ConstantHelper.PickerOptionsKey, new CartCostCenterOptions
                        {
                            ItemType = ValuePickerItemType.CartCostCenters,
                            IsMultiSelect = true,
                            BusinessUnitId = _context.ClaimDetails?.BusinessUnit?.Id ?? -1,
                            CostCenters = ClaimDetails?.DefaultAllocationSplit.ToList() ?? new List<CostCenterAllocation>()
                        }
                    },
                };

                LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");

                var dialogResult = await _dialogService.ShowDialogAsync(ConstantHelper.DialogUriPath.GroupedValuePickerDialog, navigationParams);

                // A dismissed picker, or one that returns no values, leaves the current split and
                // flags untouched.
                if (dialogResult.Parameters.ContainsKey(ConstantHelper.PickerNameKeySelectedMultiPickerResult) && dialogResult.Parameters[ConstantHelper.PickerNameKeySelectedMultiPickerResult] is MultiPickerResult result)
                {
                    if (result.Values.Count > 0)
                    {
                        var costCenters = result.Values.Cast<CostCenterAllocation>().ToList();

                        // Percentages are set from the last center to the first, each taking the
                        // rounded share of what is left. For 3 centers: 100/3 gives 33.33, then
                        // 66.67/2 = 33.335 rounds to 33.34 under Math.Round's default to-even
                        // rule, and the first center takes the remaining 33.33. The total is then
                        // exactly 100.
                        decimal total = 100;
                        var divider = costCenters.Count;
                        while (divider > 0)
                        {
                            var amount = Math.Round(total / divider, 2);
                            var cc = costCenters[(divider - 1)];
                            cc.Percentage = amount;
                            total -= amount;
                            divider--;
                        }

                        if (ClaimDetails != null)
                            ClaimDetails.DefaultAllocationSplit = new System.Collections.ObjectModel.ObservableCollection<CostCenterAllocation>(costCenters);
                        // The split now differs from the saved one, so the warning is shown and
                        // saving is allowed.
                        ShowUnsavedWarning = true;
                        IsCostCenterSaveEnabled = true;
                        IsCostCenterAddEnabled = false;
                        ChangeContentStatus(LoadingStatus.ShowContent);
                    }
                }
            }
        }

        /// <summary>
        /// Removes one center after the user confirms, then shares 100 percent again over those
        /// left. Nothing happens while editing is disabled.
        /// </summary>
        private async void deleteCostCentersAction(CostCenterAllocation costCenter)
        {
            if (!IsEditingEnabled) return;

            var shouldRemove = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.RemoveCostCentersQuestion), LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.No));
            if (!shouldRemove) return;

            if (ClaimDetails != null)
            {
                // A null argument removes nothing, but the remaining centers are still rebalanced
                // and marked unsaved.
                if (costCenter != null)
                    ClaimDetails.DefaultAllocationSplit.Remove(costCenter);
                // Rebalances the same way as editCostCentersAction; for two remaining centers each
                // gets 50.
                if (ClaimDetails.DefaultAllocationSplit.Count > 0)
                {
                    decimal total = 100;
                    var divider = ClaimDetails.DefaultAllocationSplit.Count;
                    while (divider > 0)
                    {
                        var amount = Math.Round(total / divider, 2);
                        var cc = ClaimDetails.DefaultAllocationSplit[(divider - 1)];
                        cc.Percentage = amount;
                        total -= amount;
                        divider--;
                    }
                    ShowUnsavedWarning = true;
                    IsCostCenterSaveEnabled = true;
                    IsCostCenterAddEnabled = false;
                }
                else
                {
                    // With no centers left there is nothing to save, so only adding is enabled,
                    // though the emptied split is still flagged as unsaved.
                    ShowUnsavedWarning = true;
                    IsCostCenterSaveEnabled = false;
                    IsCostCenterAddEnabled = true;
                }
            }
        }

        /// <summary>
        /// Saves the split passed from the page through the repository. An empty list is rejected,
        /// and a total other than 100 is rebalanced only if the user agrees. Any exception keeps
        /// the local split, logs the error and marks it unsaved.
        /// </summary>
        private async void saveCostCentersAction(IEnumerable<IPickerValue> pickerResult)
        {
            try
            {
                // A null argument skips saving entirely and only shows the content again.
                if (pickerResult != null)
                {
                    var costCenters = pickerResult.Cast<CostCenterAllocation>().ToList();
                    if (costCenters.Count == 0)
                    {
                        await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), LocalizationHelper.Localize(LocalizationKey.PleaseSelectCostCenters), LocalizationHelper.Localize(LocalizationKey.Close));
                        return;
                    }
                    // If the user accepts, the entered percentages are thrown away and replaced by
                    // an even spread; 50 and 40 would become 50 and 50.
                    if (costCenters.Sum(x => x.Percentage) != 100)
                    {
                        var shouldContinue = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.CostCentersAllocationIncorrectText), LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.No));
                        // Declining returns before the loading state is set, so the screen stays
                        // as it was.
                        if (!shouldContinue)
                            return;

                        decimal total = 100;
                        var divider = costCenters.Count;
                        while (divider > 0)
                        {
                            var amount = Math.Round(total / divider, 2);
                            var cc = costCenters[(divider - 1)];
                            cc.Percentage = amount;
                            total -= amount;
                            divider--;
                        }
                    }

                    ChangeContentStatus(LoadingStatus.Loading);
                    if (ClaimDetails != null)
                    {
                        // On failure the user's list still replaces the claim's split, so the
                        // edits stay on screen and can be saved again.
                        var response = await _expenseRepository.UpdateCostCenters(costCenters, ClaimDetails.Id, 0);
                        if (response.HasFailed)
                        {
                            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.Close));
                            ClaimDetails.DefaultAllocationSplit = new System.Collections.ObjectModel.ObservableCollection<CostCenterAllocation>(costCenters);
                            ShowUnsavedWarning = true;
                            IsCostCenterSaveEnabled = true;
                            ChangeContentStatus(LoadingStatus.ShowContent);
                            return;
                        }
                    }

                    LogAnalyticsEvent("Cart-CostCenter-Save");
                    ShowUnsavedWarning = false;
                    IsCostCenterSaveEnabled = true;
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully), LocalizationHelper.Localize(LocalizationKey.Close));

                    // The saved list is stored only after the success alert is closed.
                    if (ClaimDetails != null)
                        ClaimDetails.DefaultAllocationSplit = new System.Collections.ObjectModel.ObservableCollection<CostCenterAllocation>(costCenters);
                }
                // Also reached when pickerResult is null, so the screen leaves any loading state
                // it was in.
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            catch (Exception e)
            {
                LogException(e, "Save cart cost centers");
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.MissingDataText), LocalizationHelper.Localize(LocalizationKey.Close));
                ShowUnsavedWarning = true;
                IsCostCenterSaveEnabled = true;
                ChangeContentStatus(LoadingStatus.ShowContent);
            }

        }

        /// <summary>
        /// Adding is judged by the sector of the claim's first item. ExpenseClaims opens the
        /// add-item page with the default split and the AddItem flag. Incoming, Recovery and
        /// Outgoing show the same invalid-sector alert. Any other sector does nothing.
        /// </summary>
        private async void addItemToClaimAction()
        {
            if (_claimSector == null) return;

            if (ClaimDetails != null)
            {
                var navigationParams = new NavigationParameters
                {
                    { ConstantHelper.NavigationParameters.DefaultCostCenters, ClaimDetails.DefaultAllocationSplit },
                    { ConstantHelper.NavigationParameters.Cart, ClaimDetails },
                    { ConstantHelper.NavigationParameters.CartId, _cartId },
                    { ConstantHelper.NavigationParameters.Permissions, ClaimDetails.Permissions },
                    { "AddItem", true }
                };

                if (_claimSector.Type == SectorType.ExpenseClaims)
                {
                    LoggingManager.Current.AddActionBreadcrumb("Expense Claim");

                    await NavigationHandler.NavigateToPageAsync(NavigationService, ConstantHelper.NavigationUriPath.ExpenseClaimPage, navigationParams, false, true);
                }
            }

            // These checks run whether or not ClaimDetails is set, so the alert can appear even
            // when no navigation was attempted.
            if (_claimSector.Type == SectorType.Incoming)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.ExpenseCartAddInvalidSectorText), LocalizationHelper.Localize(LocalizationKey.Close));

            if (_claimSector.Type == SectorType.Recovery)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.ExpenseCartAddInvalidSectorText), LocalizationHelper.Localize(LocalizationKey.Close));

            if (_claimSector.Type == SectorType.Outgoing)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.ExpenseCartAddInvalidSectorText), LocalizationHelper.Localize(LocalizationKey.Close));
        }

        /// <summary>
        /// Fetches expense permissions first; if that fails or returns no data, the error is shown
        /// and the content status becomes NoContent.
        /// </summary>
        private async void submitForApprovalAction()
        {
            var expensePermissions = await _expenseRepository.GetExpensePermissions(true);
            if (expensePermissions.HasFailed || expensePermissions.Data == null)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    expensePermissions.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.Close));

                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            // A claim whose Id is still 0 takes the stored cart id, so the approval details carry
            // a real id.
            if (_context.ClaimDetails?.Id == 0)
            {
                _context.ClaimDetails.Id = _cartId;
            }

            // Builds the approval details from the cart and the fetched permissions and opens the
            // submit page.
            if (_context.ClaimDetails != null && ClaimDetails != null)
            {
                var navigationParams = new NavigationParameters
                {
                    {
                        ConstantHelper.NavigationParameters.ApprovalDetails, new ExpenseApprovalDetails(ClaimDetails, expensePermissions.Data)
                        {
                            CartId = _context.ClaimDetails.Id,
                            CartName = _context.ClaimDetails.Name,
                            Reference = _context.ClaimDetails.Reference,
                            BusinessUnit = _context.ClaimDetails.BusinessUnit.Id
                        }
                    }
                };

                LoggingManager.Current.AddActionBreadcrumb("Submit For Approval");

                await NavigationHandler.NavigateToPageAsync(NavigationService, ConstantHelper.NavigationUriPath.SubmitForApprovalPage, navigationParams, false, true);
            }
        }

        /// <summary>
        /// Opens the claim's approval in a web page titled with the claim reference. The device
        /// must be online first, and any exception while navigating shows a fixed pop-up.
        /// </summary>
        private async void viewApproval()
        {
            if (!IsDeviceOnline())
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.ConnectionIsRequired), LocalizationHelper.Localize(LocalizationKey.Close));
                return;
            }

            try
            {
                LoggingManager.Current.AddActionBreadcrumb("Approval Web");

                if (ClaimDetails != null)
                    await NavigationHandler.NavigateToPageAsync(NavigationService, ConstantHelper.NavigationUriPath.ApprovalWebPage, new NavigationParameters { { "ApprovalGuid", ClaimDetails.ApprovalGuid }, { "WebViewTitle", "Approval #" + ClaimDetails.Reference } });
            }
            catch (Exception)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Alert), LocalizationHelper.Localize(LocalizationKey.ExpenseClaimApprovalPopUp), LocalizationHelper.Localize(LocalizationKey.Close));
            }
        }

        /// <summary>
        /// Hides the add button on an editable claim whose first item is Incoming when the claim's
        /// permissions do not allow adding an advance; it never makes the button visible.
        /// </summary>
        private void handlePermissions()
        {
            if (IsEditingEnabled && ClaimDetails != null && _claimSector?.Type == SectorType.Incoming && !ClaimDetails.Permissions.ShowAddAdvance)
                AddButtonVisible = false;
        }

        /// <summary>
        /// Adds the pending refresh request to the parameters of the navigation leaving this page,
        /// so the next page receives it, then clears it so it is passed on only once.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            if (_requiresRefresh)
            {
                parameters.Add(ConstantHelper.NavigationParameters.RequiresRefresh, true);
                _requiresRefresh = false;
            }
        }

        /// <summary>
        /// Reloads the claim when the incoming parameters ask for a refresh, reading the id and
        /// reference again from NavigationParameters.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // When the key is absent, TryGetValue writes false, so any earlier pending request is
            // dropped.
            parameters.TryGetValue(ConstantHelper.NavigationParameters.RequiresRefresh, out _requiresRefresh);
            if (_requiresRefresh)
            {
                var tempRef = string.Empty;

                if (!(NavigationParameters.TryGetValue(ConstantHelper.NavigationParameters.CartId, out int cartId) && NavigationParameters.TryGetValue(ConstantHelper.NavigationParameters.CartReference, out tempRef)))
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), LocalizationHelper.Localize(LocalizationKey.MissingDataText), LocalizationHelper.Localize(LocalizationKey.Close));

                    Services.Logging.LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Unable To Fetch Cart Id Or Reference");

                    await NavigationService.GoBackAsync();
                    return;
                }

                SetPageTitle(tempRef ?? "");
                _cartId = cartId;
                // refreshDataAction is async void, so it is not awaited and runs on after this
                // method returns. _requiresRefresh stays true, so it is passed on when the page is
                // left.
                refreshDataAction(LoadingStatus.Loading);
            }
        }

        #endregion
    }
}
