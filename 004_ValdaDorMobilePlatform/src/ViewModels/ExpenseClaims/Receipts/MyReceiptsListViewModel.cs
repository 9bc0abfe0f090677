/*
 * Loads the user's receipts from the expense repository into the base class's attachment list and
 * keeps that list ordered newest first. Each entry is then brought up to date: receipts without a
 * Guid are uploaded, and receipts with one have their file downloaded. A "ReceiptNavigation"
 * parameter selects the mode. In the select flow, the tapped receipt is handed back through
 * SelectReceiptTask; in the normal flow, the user can also add a receipt to an open claim. New
 * receipts come from the base attachment menu, may be tagged with the last known location, pass
 * through the image editor when they are images, and are then synced and matched to the server
 * copy by OfflineSyncGuid. Parameters such as "RequiresRefresh", "ReceiptId" and "EditReceipt"
 * decide what happens when the user returns from other pages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using ValdaDor.Mobile.Platform.Models.DataModels.Navigation;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.Sync;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Receipts
{
    public class MyReceiptsListViewModel : ValdaDorFileManagerViewModelBase<ReceiptAttachment>
    {
        private readonly IExpenseRepository _expenseRepository;
        /// <summary>
        /// Navigation details received on the first load. This stays null when the page is opened
        /// without a "ReceiptNavigation" parameter, and the null checks below then skip every use
        /// of it.
        /// </summary>
        private ReceiptNavigationDetails _receiptNavigation;
        /// <summary>
        /// Set only when a bare "RequiresRefresh" arrives in OnNavigatedTo. Once true, every later
        /// OnNavigatedFrom passes "RequiresRefresh" on to the next page.
        /// </summary>
        private bool _requiresRefresh;
        private bool _isSelectingReceipt;
        private bool _canAddToClaim;

        public MyReceiptsListViewModel(INavigationService navigationService, IPageDialogService pageDialogService,
            IFileManager fileManager, IAttachmentRepository attachmentRepository, IExpenseRepository expenseRepository) : base(navigationService, pageDialogService, fileManager, attachmentRepository)
        {
            _expenseRepository = expenseRepository;

            setupDefaultContext();

            // Flags read by the base attachment view model. This class fills, clears and reorders
            // AttachmentsList itself in viewSetup, refreshReceipts, deleteReceiptAction and the
            // sorting helper.
            AllowAttachmentRemoval = false;
            MultipleAttachmentsAllowed = true;
            AutoUpdateAttachmentList = false;
            InsertAtFront = true;
            ShouldGeneratePdfThumbnail = true;
            AttachmentType = AttachmentType.ExpenseAttachments;

            // Each handler is async void, so the commands fire and forget. Changes to SyncStatus,
            // content status and list order appear as the awaited calls inside them complete.
            SelectItemClickCommand = new DelegateCommand<ReceiptAttachment>(selectItemAction);
            AddItemToClaimClickCommand = new DelegateCommand<ReceiptAttachment>(addItemToClaimAction);
            EditItemClickCommand = new DelegateCommand<ReceiptAttachment>(editItemAction);
            AddReceiptClickCommand = new DelegateCommand<AttachmentActionResult<ReceiptAttachment>>(addReceiptAction);
            RefreshReceiptsClickCommand = new DelegateCommand(refreshReceiptsAction);
            SyncReceiptClickCommand = new DelegateCommand<ReceiptAttachment>(syncReceiptAction);
            DeleteReceiptClickCommand = new DelegateCommand<ReceiptAttachment>(deleteReceiptAction);
        }

        #region Lifecycles

        /// <summary>
        /// Runs the whole first load through viewSetup, which reads NavigationParameters to choose
        /// between the select flow and the normal flow.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Passing an empty title makes SetPageTitle fall back to its default, so the page has a
        /// title before viewSetup runs.
        /// </summary>
        private void setupDefaultContext()
        {
            SetPageTitle("");
        }

        /// <summary>
        /// First load: picks the flow, fetches receipts, decides CanAddToClaim, reports failures,
        /// then shows the items and syncs them. A failed fetch with no cached data ends in
        /// NoContent, while a failed fetch with cached data still shows that data after an alert.
        /// When the fetch succeeded yet reports HasCachedData, the method refreshes once more:
        /// silently if items are already shown, otherwise with the pull-to-refresh indicator.
        /// </summary>
        private async Task viewSetup()
        {
            SetPageTitle();
            ChangeContentStatus(LoadingStatus.Loading);

            Result<List<ReceiptAttachment>> response;

            // With navigation details present, receipts are fetched with false, the same argument
            // refreshReceipts uses; without them, the fetch passes true.
            if (NavigationParameters.TryGetValue<ReceiptNavigationDetails>("ReceiptNavigation", out var receiptNavigation))
            {
                IsSelectingReceipt = receiptNavigation.IsSelectReceiptFlow;
                _receiptNavigation = receiptNavigation;
                response = await _expenseRepository.GetReceipts(false);
            }
            else
            {
                response = await _expenseRepository.GetReceipts(true);
            }

            // Claims are checked only outside the select flow, so in that flow CanAddToClaim keeps
            // its default of false.
            if (!IsSelectingReceipt)
            {
                var claimResponse = await _expenseRepository.GetExpenseClaimSummary();

                // CanAddToClaim becomes true only when the summary call succeeded with data
                // listing at least one expense claim. Nothing here ever sets it back to false.
                if (claimResponse != null 
                    && claimResponse.Data != null 
                    && claimResponse.IsSuccess 
                    && claimResponse.Data.ExpenseClaims.Count > 0)
                {
                    CanAddToClaim = true;
                }
            }

            //no data is returned and there is no cached data available
            if (response != null && response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }
            //there was a failure fetching some data however some cached data is returned
            if (response != null && response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Debug_DataLoadedFromCache),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            //there is some data
            var hasData = response.Data != null && response.Data.Any();

            // hasData covers both a null list and an empty one. For example, zero receipts goes
            // straight to NoContent without starting any sync.
            if (hasData)
            {
                await SetAttachmentsList(response.Data);
                // Sorting after SetAttachmentsList puts the newest CreatedDate first, whatever
                // order the repository returned.
                sortAttachmentList();
                ChangeContentStatus(LoadingStatus.ShowContent);
                
                // Syncing starts only after the content is shown, so the list is visible while
                // each item's status moves from Syncing to Successful or Failed.
                await handleAttachmentDownload(response.Data);
            }
            else
            {
                ChangeContentStatus(LoadingStatus.NoContent);
            }
            //If the online data remains refresh the data to have the latest online data
            if (response != null && response.IsSuccess && response.HasCachedData)
                await refreshReceipts(hasData ? LoadingStatus.SilentLoading : LoadingStatus.PullToRefresh);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// A null or empty title resolves to "My Receipts"; any other text is used unchanged.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "My Receipts";
            }
            else
                PageTitle = pageTitle;
        }

        #endregion

        #region Properties

        public bool IsSelectingReceipt
        {
            get => _isSelectingReceipt;
            set => SetProperty(ref _isSelectingReceipt, value);
        }

        public bool CanAddToClaim
        {
            get => _canAddToClaim;
            set => SetProperty(ref _canAddToClaim, value);
        }

        #endregion

        #region Commands

        public DelegateCommand<ReceiptAttachment> SelectItemClickCommand { get; }
        public DelegateCommand<ReceiptAttachment> AddItemToClaimClickCommand { get; }
        public DelegateCommand<ReceiptAttachment> EditItemClickCommand { get; }
        public DelegateCommand<AttachmentActionResult<ReceiptAttachment>> AddReceiptClickCommand { get; }
        public DelegateCommand RefreshReceiptsClickCommand { get; }
        public DelegateCommand<ReceiptAttachment> SyncReceiptClickCommand { get; }
        public DelegateCommand<ReceiptAttachment> DeleteReceiptClickCommand { get; }

        /// <summary>
        /// Select-flow handler. Setting IsSelected first stops OnNavigatedFrom from completing
        /// SelectReceiptTask with null when the GoBackAsync below leaves the page.
        /// </summary>
        private async void selectItemAction(ReceiptAttachment receipt)
        {
            if (_receiptNavigation != null)
                _receiptNavigation.IsSelected = true;

            try
            {
                // Completing the task hands the receipt to whatever awaits it. Any exception is
                // logged, so the back navigation still happens.
                _receiptNavigation?.SelectReceiptTask?.SetResult(receipt);
            }
            catch (Exception e)
            {
                LogException(e, "Receipt Selection Task");
            }

            LoggingManager.Current.AddActionBreadcrumb("Receipt Detail");
            // The previous page also receives the chosen receipt, wrapped in new
            // ReceiptNavigationDetails marked as selected and with no task attached.
            await NavigationService.GoBackAsync(new NavigationParameters()
            {
                {
                    "ReceiptNavigation", new ReceiptNavigationDetails
                    {
                        FromReceiptFlow = false,
                        IsSelectReceiptFlow = true,
                        Receipt = receipt,
                        IsSelected = true,
                        SelectReceiptTask = null
                    }
                }
            });
        }

        /// <summary>
        /// Fetches the claim summary first. A failed call with no cached data stops here with an
        /// alert.
        /// </summary>
        private async void addItemToClaimAction(ReceiptAttachment receipt)
        {
            var summaryResult = await _expenseRepository.GetExpenseClaimSummary();

            if (summaryResult != null && summaryResult.HasFailed && !summaryResult.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    summaryResult.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                return;
            }

            // Only the OpenExpenseAllowance summary item counts. A null result, null data or a
            // missing item leaves summaryModel null, which leads to the "no open claims" alert
            // below.
            var summaryModel = summaryResult?.Data?.Summary.FirstOrDefault(x => x.Type == SummaryItemType.OpenExpenseAllowance);

            // Quantity must be positive, so an item with Quantity 0 is handled the same as no item
            // at all.
            if (summaryModel != null && summaryModel.Quantity > 0)
            {
                LoggingManager.Current.AddActionBreadcrumb("Expense Menu List");
                // The receipt is passed with FromReceiptFlow true and IsSelectReceiptFlow false,
                // together with the matching summary item.
                await NavigationHandler.NavigateToPageAsync(NavigationService, "ExpenseMenuListPage", new NavigationParameters
                {
                    {"ReceiptNavigation", new ReceiptNavigationDetails()
                    {
                        FromReceiptFlow = true,
                        IsSelectReceiptFlow = false,
                        Receipt = receipt,
                        IsSelected = true,
                        SelectReceiptTask = null
                    }},
                    {"SummaryItem", summaryModel}
                });
            }
            else
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    "No open claims available, please create a claim first.", LocalizationHelper.Localize(LocalizationKey.System_Ok));
            }
        }

        /// <summary>
        /// Opens the detail page with the receipt under "Receipt". OnNavigatedFrom sees that key
        /// and leaves any pending SelectReceiptTask alone.
        /// </summary>
        private async void editItemAction(ReceiptAttachment receipt)
        {
            NavigationParameters navigationParams = new()
                {
                    {"Receipt", receipt}
                };

            LoggingManager.Current.AddActionBreadcrumb("Receipt Detail");
            await NavigationHandler.NavigateToPageAsync(NavigationService, "ReceiptDetailPage",
                navigationParams);
        }

        /// <summary>
        /// The command may deliver a ready result. When it delivers null, the base attachment menu
        /// is shown and its result is used instead.
        /// </summary>
        private async void addReceiptAction(AttachmentActionResult<ReceiptAttachment> actionResult = null)
        {
            actionResult ??= await AddAttachmentMenuAction();

            // Only the four add-type statuses continue, and only with an attachment; a cancelled
            // menu or any other status does nothing.
            if (actionResult?.Attachment != null
                && (actionResult.Status is AttachmentStatusType.AddDocument or AttachmentStatusType.SelectPhoto or AttachmentStatusType.TakePhoto
                     or AttachmentStatusType.SelectReceipt))
            {
                // The new receipt starts with placeholder OCR values, Syncing status and
                // timestamps set to now. OfflineSyncGuid is the key addReceipt later uses to find
                // the server copy.
                var receipt = new ReceiptAttachment(actionResult.Attachment, OcrStatusType.NotSentForOcr, "Pending", "",
                    decimal.Zero, "", false, OcrDisplayStatusType.NotSubmittedForOcr)
                {
                    ReceiptDate = DateTime.Now,
                    SyncStatus = SyncStatusType.Syncing,
                    CreatedDate = DateTime.Now,
                    LastModified = DateTime.Now,
                    OfflineSyncGuid = Guid.NewGuid()
                };

                // Location is optional. Without permission, or when no last known location exists,
                // latitude and longitude stay unset and the receipt is still added.
                var hasLocationPermission = await CheckLocationWhenInUsePermissions();

                if (hasLocationPermission)
                {
                    var location = await Geolocation.GetLastKnownLocationAsync();
                    if (location != null)
                    {
                        receipt.Latitude = location.Latitude;
                        receipt.Longitude = location.Longitude;
                    }
                }

                // The receipt is shown before any upload, so the user sees it while it syncs.
                await SetAttachment(receipt);
                LogAnalyticsEvent("Expense-Receipt-Add");
                ChangeContentStatus(LoadingStatus.ShowContent);
                
                // Images go through the image editor first; on return, the "EditReceipt" parameter
                // makes OnNavigatedTo call addReceipt with the edited receipt. Other file types
                // are uploaded directly.
                if (receipt.FileType == AttachmentFileType.Image)
                {
                    NavigationParameters navigationParams = new()
                    {
                        {"EditReceipt", receipt}
                    };

                    LoggingManager.Current.AddActionBreadcrumb("Image Editor");
                    await NavigationHandler.NavigateToPageAsync(NavigationService, "ImageEditorPage", navigationParams, true);
                }
                else
                    await addReceipt(receipt);
            }
        }
        
        private async void syncReceiptAction(ReceiptAttachment receipt)
        {
            await syncReceipt(receipt);
        }

        /// <summary>
        /// Uploads one receipt and sets its SyncStatus to Failed or Successful. A null receipt does
        /// nothing, and a receipt without a LocalPath fails at once.
        /// </summary>
        private async Task syncReceipt(ReceiptAttachment receipt)
        {
            if (receipt == null)
                return;
            receipt.SyncStatus = SyncStatusType.Syncing;

            if (string.IsNullOrEmpty(receipt.LocalPath))
            {
                receipt.SyncStatus = SyncStatusType.Failed;
                return;
            }
            
            // File bytes are read only for a receipt with an empty Guid whose file still exists;
            // any other receipt is sent without reading its file.
            if (receipt.Guid == Guid.Empty && FileManager.CheckIfFileExists(receipt.LocalPath))
            {
                var fileStream = FileManager.ReadFileFromPath(receipt.LocalPath);
                receipt.FileBytes = FileManager.ReadStreamFully(fileStream);
                await fileStream.DisposeAsync();
            }
            var syncOutcome = await _expenseRepository.SyncReceipts(new List<ReceiptAttachment> { receipt });
            if (syncOutcome.HasFailed)
            {
                receipt.SyncStatus = SyncStatusType.Failed;
                return;
            }

            // On success, the first returned item supplies the server details, UpdatedOffline is
            // cleared, and the list is re-sorted.
            receipt.SyncStatus = SyncStatusType.Successful;
            receipt.UpdatedOffline = false;
            receipt.SetReceiptDetails(syncOutcome.Data?.FirstOrDefault());
            sortAttachmentList();
        }

        private async void refreshReceiptsAction()
        {
            await refreshReceipts();
        }

        /// <summary>
        /// Replaces the whole list with a fresh fetch, using status to pick the loading indicator
        /// (PullToRefresh by default). Unlike viewSetup, it always fetches with false and clears
        /// AttachmentsList before filling it.
        /// </summary>
        private async Task refreshReceipts(LoadingStatus status = LoadingStatus.PullToRefresh)
        {
            ChangeContentStatus(status);

            var response = await _expenseRepository.GetReceipts(false);

            //no data is returned and there is no cached data available
            if (response != null && response.HasFailed && !response.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                // On a hard failure, the current items stay in AttachmentsList but NoContent is
                // shown.
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }
            //there was a failure fetching some data however some cached data is returned
            if (response != null && response.HasFailed && response.HasCachedData)
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Debug_DataLoadedFromCache),
                    response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

            //there is some data
            if (response.Data != null && response.Data.Any())
            {
                AttachmentsList.Clear();
                await SetAttachmentsList(response.Data);
                sortAttachmentList();
                ChangeContentStatus(LoadingStatus.ShowContent);
                await handleAttachmentDownload(response.Data);
            }
            else
            {
                // An empty result also clears any receipts that were shown before.
                AttachmentsList.Clear();
                ChangeContentStatus(LoadingStatus.NoContent);
            }
        }

        /// <summary>
        /// Refreshes one receipt found by ReceiptId, such as 42 passed back from its detail page.
        /// An id not in the list does nothing.
        /// </summary>
        private async Task getReceiptDetails(int receiptId)
        {
            if (AttachmentsList.FirstOrDefault(i => i.ReceiptId == receiptId) is ReceiptAttachment receipt)
            {
                receipt.SyncStatus = SyncStatusType.Syncing;
                var response = await _expenseRepository.GetReceiptById(receiptId);

                //no data is returned and there is no cached data available
                if (response != null && response.HasFailed && !response.HasCachedData)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                        response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    return;
                }
                //there was a failure fetching some data however some cached data is returned
                if (response != null && response.HasFailed && response.HasCachedData)
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Debug_DataLoadedFromCache),
                        response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));

                // The index is looked up after the await because sortAttachmentList may have
                // replaced the collection and moved the item in the meantime. A result of -1 means
                // the receipt is gone, and nothing is written.
                var index = AttachmentsList.IndexOf(receipt);
                if (index == -1) return;

                response.Data.UpdatedOffline = false;
                // Assigning by index swaps in the server object, which then gets its file through
                // handleAttachmentDownload.
                AttachmentsList[index] = response.Data;
                await handleAttachmentDownload(new List<ReceiptAttachment>() { response.Data });
            }
        }

        /// <summary>
        /// Asks for confirmation first; cancelling leaves the list untouched.
        /// </summary>
        private async void deleteReceiptAction(ReceiptAttachment receipt)
        {
            if (receipt == null)
                return;

            var userAction = await PageDialogService.DisplayAlertAsync(
                LocalizationHelper.Localize(LocalizationKey.Debug_DataLoadedFromCache),
                LocalizationHelper.Localize(LocalizationKey.DeleteSingleReceiptConfirmation),
                LocalizationHelper.Localize(LocalizationKey.Delete),
                LocalizationHelper.Localize(LocalizationKey.Cancel));

            if (!userAction)
                return;

            ChangeContentStatus(LoadingStatus.Loading);
            var deleteDocumentResponse = await _expenseRepository.DeleteReceiptById(receipt);

            // On failure, the receipt stays in the list and the content is shown again.
            if (deleteDocumentResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    deleteDocumentResponse.UserMessage,
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));
                sortAttachmentList();
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Success),
                LocalizationHelper.Localize(LocalizationKey.ReceiptDeleted),
                LocalizationHelper.Localize(LocalizationKey.System_Ok));
            // The local item is removed only after the repository delete succeeded. If the list is
            // then empty, the page switches to NoContent.
            AttachmentsList.Remove(receipt);

            if (AttachmentsList.Any())
            {
                sortAttachmentList();
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
                ChangeContentStatus(LoadingStatus.NoContent);
        }

        /// <summary>
        /// Starts one task per receipt and awaits them together, so uploads and downloads run
        /// concurrently. Receipts with an empty Guid are uploaded through syncReceipt, and the rest
        /// have their file downloaded. An empty list completes at once.
        /// </summary>
        private async Task handleAttachmentDownload(List<ReceiptAttachment> receipts)
        {
            var downloadTasks = new List<Task>();

            foreach (var receipt in receipts)
            {
                if (receipt.Guid == Guid.Empty)
                {
                    receipt.SyncStatus = SyncStatusType.Syncing;
                    downloadTasks.Add(syncReceipt(receipt));
                }
                else
                {
                    receipt.SyncStatus = SyncStatusType.Syncing;
                    downloadTasks.Add(downloadAttachment(receipt));
                }
            }

            await Task.WhenAll(downloadTasks.ToArray());
        }

        /// <summary>
        /// Downloads and saves the receipt's file; on failure, only the status changes to Failed.
        /// On success, the downloaded details are applied and passed to UpdateAttachment before the
        /// status becomes Successful.
        /// </summary>
        private async Task downloadAttachment(ReceiptAttachment receipt)
        {
            var attachmentResponse = await AttachmentRepository.DownloadAndSaveAttachmentLocally(receipt.Guid, receipt.Id, receipt.Type, true);
            if (attachmentResponse.HasFailed)
            {
                receipt.SyncStatus = SyncStatusType.Failed;
                return;
            }

            sortAttachmentList();

            receipt.SetAttachmentDetails(attachmentResponse.Data);
            await UpdateAttachment(receipt);
            receipt.SyncStatus = SyncStatusType.Successful;
        }

        /// <summary>
        /// Uploads a newly added receipt, then fetches receipts synced within the last minute to
        /// find the server copy. For example, a fetch starting at 10:00:30 asks for receipts since
        /// 09:59:30.
        /// </summary>
        private async Task addReceipt(ReceiptAttachment receipt)
        {
            // A null LocalPath is passed on as an empty path.
            var fileStream = FileManager.ReadFileFromPath(receipt.LocalPath ?? "");
            receipt.FileBytes = FileManager.ReadStreamFully(fileStream);

            await fileStream.DisposeAsync();

            var receipts = new List<ReceiptAttachment>() { receipt };
            var response = await _expenseRepository.SyncReceipts(receipts);

            if (response.IsSuccess)
            {
                //Match generated Guid with returned Guid
                var latestReceipts = await _expenseRepository.SyncReceiptsFromLastDate(DateTime.Now.AddMinutes(-1));
                if (latestReceipts.IsSuccess)
                {
                    // A match needs a returned receipt with the same OfflineSyncGuid. No match, or
                    // either repository call failing, falls through to the Failed path below.
                    var newReceipt = latestReceipts.Data?.FirstOrDefault(x => x.OfflineSyncGuid == receipt.OfflineSyncGuid);

                    if (newReceipt != null)
                    {
                        //Copy local path to new receipt
                        newReceipt.LocalPath = receipt.LocalPath;
                        sortAttachmentList();
                        ChangeContentStatus(LoadingStatus.ShowContent);

                        // The shown instance takes the server details from newReceipt, which now
                        // carries the local path, and downloadAttachment then fetches its file.
                        receipt.SetReceiptDetails(newReceipt);

                        await downloadAttachment(receipt);

                        return;
                    }
                }
            }


            //Show the receipt in UI, even if the above fails
            sortAttachmentList();
            ChangeContentStatus(LoadingStatus.ShowContent);
            // The receipt stays in the list marked Failed, so it can be retried through
            // SyncReceiptClickCommand.
            receipt.SetReceiptDetails(receipt);
            receipt.SyncStatus = SyncStatusType.Failed;
        }

        /// <summary>
        /// Replaces AttachmentsList with a new collection ordered by CreatedDate, newest first. The
        /// items are the same objects, so changes made through references held elsewhere still
        /// apply to the listed items. An empty list is left as is.
        /// </summary>
        private void sortAttachmentList()
        {
            if (AttachmentsList.Count > 0)
            {
                AttachmentsList = new ObservableCollection<ReceiptAttachment>(AttachmentsList.OrderByDescending(x => x.CreatedDate));
            }
        }

        #endregion

        #region Navigation

        /// <summary>
        /// In the select flow, leaving without a choice completes SelectReceiptTask with null.
        /// Going to a page that receives "EditReceipt" or "Receipt" is excluded, so the task stays
        /// pending.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            if (_receiptNavigation?.IsSelected == false &&
                (!parameters.ContainsKey("EditReceipt") && !parameters.ContainsKey("Receipt")))
            {
                _receiptNavigation.SelectReceiptTask?.SetResult(null);
            }

            // Passes _requiresRefresh on to the next page as "RequiresRefresh".
            if (_requiresRefresh)
            {
                parameters.Add("RequiresRefresh", true);
            }
        }

        /// <summary>
        /// Decides what to do on return from other pages; the list is re-sorted first in every
        /// case.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            sortAttachmentList();

            // With "RequiresRefresh" and an "IsModifiedOffline" flag: true does nothing more,
            // while false refreshes the receipt named by a positive "ReceiptId" and then the whole
            // list. For example, IsModifiedOffline false with ReceiptId 0 refreshes only the list.
            if (parameters.ContainsKey("RequiresRefresh") && parameters.TryGetValue("IsModifiedOffline", out bool isModifiedOffline))
            {
                if (isModifiedOffline)
                    return;

                //Update receipt if Online
                if (parameters.TryGetValue("ReceiptId", out int receiptId) && receiptId > 0)
                {
                    await getReceiptDetails(receiptId);
                }
                //refresh entire list on Return
                await refreshReceipts();
            }
            else if (parameters.ContainsKey("RequiresRefresh"))
            {
                // "RequiresRefresh" without "IsModifiedOffline" also sets _requiresRefresh, which
                // OnNavigatedFrom then passes onward.
                _requiresRefresh = true;

                await refreshReceipts();
            }
            else if (parameters.TryGetValue("EditReceipt", out ReceiptAttachment editedReceipt))
            {
                // On return from the image editor, the edited receipt is uploaded through
                // addReceipt.
                await addReceipt(editedReceipt);
            }
        }
        #endregion
    }
}
