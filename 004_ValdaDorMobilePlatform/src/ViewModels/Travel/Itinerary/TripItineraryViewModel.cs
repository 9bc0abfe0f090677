/*
 * Loads one trip, chosen by the "Guid" navigation parameter, and shows its travel items,
 * travellers, documents and comments; the user can also add, view and delete trip documents. When
 * the view is created, viewSetup awaits retrieveItineraryDetails, which resets every collection,
 * fetches the trip, filters and sorts its items and starts a background download of its
 * attachments. After that, checkFeatureVisibility turns on UI sections from remote feature
 * toggles. Document uploads and deletions go through the itinerary repository, and then
 * refreshDocumentsList replaces TripDocuments with the server's current list. Images picked for
 * upload first go to the image editor page and come back through OnNavigatedTo to be uploaded.
 * Most actions read the shared Trip, and ChangeContentStatus brackets each async step to drive the
 * loading state.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Syncfusion.DataSource.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Platform.ViewModels.Travel.Itinerary
{
    /// <summary>
    /// The base class is typed to AttachmentTravel, so attachment picking, the attachment menu and
    /// local storage come from it (AddAttachmentMenuAction, SetAttachment, UpdateAttachment,
    /// ViewAttachmentMenuAction), while this class handles the trip-specific upload, deletion and
    /// list refresh.
    /// </summary>
    public class TripItineraryViewModel : ValdaDorFileManagerViewModelBase<AttachmentTravel>
    {
        private readonly ITripItineraryRepository _tripItineraryRepository;
        /// <summary>
        /// The base class also receives this repository; this class keeps its own reference only to
        /// download trip attachments locally in downloadAttachments.
        /// </summary>
        private readonly IAttachmentRepository _attachmentRepository;

        /// <summary>
        /// Each load replaces this with a new empty TravelCart before fetching, so it is null only
        /// before the first load.
        /// </summary>
        private TravelCart? _trip;
        private ObservableCollection<TravelCartItem>? _tripItems;
        private ObservableCollection<Traveller>? _tripTravellers;
        private ObservableCollection<AttachmentTravel>? _tripDocuments;
        private ObservableCollection<Comment>? _tripComments;
        private bool _hasExpenseClaim;
        private bool _hasTripDocuments;
        private bool _hasTripComments;

        /// <summary>
        /// checkFeatureVisibility only ever sets these flags to true, and nothing here resets them,
        /// so a section stays visible for the life of the view model once its toggle has been seen
        /// as available.
        /// </summary>
        private bool _showTripAttachments;
        private bool _showTripComments;
        private bool _showAttachmentsButtons;
        private bool _showCommentsButtons;
        private bool _showFlightBarcodeButton;
        private bool _showFlightExtrasButton;
        private bool _showHotelMapButton;
        private bool _showTransferUpdateButton;

        public TripItineraryViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IFileManager fileManager,
            IAttachmentRepository attachmentRepository,
            ITripItineraryRepository tripItineraryRepository) : base(navigationService, pageDialogService, fileManager, attachmentRepository)
        {
            _tripItineraryRepository = tripItineraryRepository;
            _attachmentRepository = attachmentRepository;

            // Several handlers below are async void, so the command returns at the first await and
            // the UI thread is not held while navigation or uploads run.
            OpenExpenseClaimClickCommand = new DelegateCommand(openExpenseClaimAction);
            NavigateToTripItemDocumentsClickCommand = new DelegateCommand<TravelCartItem>(viewTripItemDocumentsAction);
            NavigateToTripItemCommentsClickCommand = new DelegateCommand<TravelCartItem>(viewTripItemCommentsAction);
            NavigateToTransferStatusClickCommand = new DelegateCommand<TravelCartItem>(navigationToTransferUpdateAction);

            AddDocumentClickCommand = new DelegateCommand(addDocumentAction);
            ShowDocumentMenuClickCommand = new DelegateCommand<AttachmentTravel>(showDocumentMenuAction);

            CopyConfirmationNumberClickCommand = new DelegateCommand<string>(copyConfirmationNumberAction);

            RefreshTripClickCommand = new DelegateCommand(refreshTripAction);
            RefreshTripDocumentsClickCommand = new DelegateCommand(refreshTripDocumentsAction);
        }

        /// <summary>
        /// The whole page load runs once, when the view is created; returning from another page
        /// goes through OnNavigatedTo instead.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// The base attachment menu calls this on a delete request; if the user cancels the
        /// confirmation, the method returns before the loading status changes.
        /// </summary>
        protected override async Task OnAttachmentRemoved(AttachmentTravel? attachment)
        {
            var mustDelete = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AreYouSure), LocalizationHelper.Localize(LocalizationKey.DeleteAttachmentConfirmation), LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.Cancel));

            if (!mustDelete)
                return;

            ChangeContentStatus(LoadingStatus.Loading);

            // Only an attachment tied to a cart, with both CartGuid and CartId set, can be deleted
            // on the server, because the repository call needs both values.
            if (attachment is { CartGuid: not null, CartId: not null })
            {
                var result = await _tripItineraryRepository.DeleteTripDocument(attachment.CartGuid.Value, attachment.CartId.Value, attachment.ItemNumber, attachment.Id);
                // On failure the server's message is shown and the content is restored without
                // refreshing, so the document list stays as it was.
                if (result.HasFailed)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), result.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }

                // -1 is the item number this class uses for trip-level documents (see
                // addDocumentAction), so the full trip document list is fetched again with file
                // payloads.
                await refreshDocumentsList(-1, getFilePayload: true);
                LogAnalyticsEvent("Trip-Document-Delete");
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Title_Deleted), LocalizationHelper.Localize(LocalizationKey.DeletedSuccessfully), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            }
        }

        private async Task viewSetup()
        {
            ChangeContentStatus(LoadingStatus.Loading);

            // The parameter must be present and typed as a Guid; if it is not, the user is alerted
            // and taken back, because nothing can be loaded without it.
            if (NavigationParameters.TryGetValue("Guid", out Guid travelCartGuid))
            {
                await retrieveItineraryDetails(travelCartGuid);
                // The feature toggles are applied only after the trip data has loaded, and the
                // content is shown only after both steps.
                checkFeatureVisibility();
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.AreYouSure), LocalizationHelper.Localize(LocalizationKey.Message_MissingItineraryIDDetails), LocalizationHelper.Localize(LocalizationKey.System_Ok));
                await NavigationService.GoBackAsync();
            }
        }

        #region Public Properties

        /// <summary>
        /// With an empty argument the title is built from the trip. For example, Name "Lisbon" with
        /// Reference "AB12" gives "Lisbon (#AB12)", and a Name equal to "" falls back to "Trip
        /// Itinerary". Any other argument is used as given.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
                PageTitle = Trip?.Name != "" ? Trip?.Name + " (#" + Trip?.Reference + ")" : "Trip Itinerary";
            else
                PageTitle = pageTitle;
        }

        public TravelCart? Trip
        {
            get => _trip;
            set => SetProperty(ref _trip, value);
        }

        public ObservableCollection<TravelCartItem>? TripItems
        {
            get => _tripItems;
            set => SetProperty(ref _tripItems, value);
        }

        public ObservableCollection<Traveller>? TripTravellers
        {
            get => _tripTravellers;
            set => SetProperty(ref _tripTravellers, value);
        }

        public ObservableCollection<AttachmentTravel>? TripDocuments
        {
            get => _tripDocuments;
            // Only this class replaces the document and comment collections. Views bind to
            // whichever instance is current, and SetProperty raises the change notice when it is
            // swapped.
            private set => SetProperty(ref _tripDocuments, value);
        }

        public ObservableCollection<Comment>? TripComments
        {
            get => _tripComments;
            private set => SetProperty(ref _tripComments, value);
        }

        public bool HasExpenseClaim
        {
            get => _hasExpenseClaim;
            set => SetProperty(ref _hasExpenseClaim, value);
        }

        public bool HasTripDocuments
        {
            get => _hasTripDocuments;
            set => SetProperty(ref _hasTripDocuments, value);
        }

        public bool HasTripComments
        {
            get => _hasTripComments;
            set => SetProperty(ref _hasTripComments, value);
        }


        public bool ShowTripAttachments
        {
            get => _showTripAttachments;
            set => SetProperty(ref _showTripAttachments, value);
        }

        public bool ShowTripComments
        {
            get => _showTripComments;
            set => SetProperty(ref _showTripComments, value);
        }

        public bool ShowAttachmentsButtons
        {
            get => _showAttachmentsButtons;
            set => SetProperty(ref _showAttachmentsButtons, value);
        }

        public bool ShowCommentsButtons
        {
            get => _showCommentsButtons;
            set => SetProperty(ref _showCommentsButtons, value);
        }

        public bool ShowFlightBarcodeButton
        {
            get => _showFlightBarcodeButton;
            set => SetProperty(ref _showFlightBarcodeButton, value);
        }

        public bool ShowFlightExtrasButton
        {
            get => _showFlightExtrasButton;
            set => SetProperty(ref _showFlightExtrasButton, value);
        }

        public bool ShowHotelMapButton
        {
            get => _showHotelMapButton;
            set => SetProperty(ref _showHotelMapButton, value);
        }

        public bool ShowTransferUpdateButton
        {
            get => _showTransferUpdateButton;
            set => SetProperty(ref _showTransferUpdateButton, value);
        }

        public DelegateCommand<TravelCartItem> NavigateToTripItemDocumentsClickCommand { get; }
        public DelegateCommand<TravelCartItem> NavigateToTripItemCommentsClickCommand { get; }
        public DelegateCommand<TravelCartItem> NavigateToTransferStatusClickCommand { get; }
        public DelegateCommand OpenExpenseClaimClickCommand { get; }

        public DelegateCommand AddDocumentClickCommand { get; }
        public DelegateCommand<AttachmentTravel> ShowDocumentMenuClickCommand { get; }

        public DelegateCommand<string> CopyConfirmationNumberClickCommand { get; set; }
        public DelegateCommand RefreshTripClickCommand { get; set; }
        public DelegateCommand RefreshTripDocumentsClickCommand { get; set; }

        #endregion

        /// <summary>
        /// Everything is reset before the fetch, so a failed or empty result leaves an empty trip
        /// and empty lists instead of the previous trip's data. When several carts come back, only
        /// the first one is used.
        /// </summary>
        private async Task retrieveItineraryDetails(Guid tripGuid)
        {
            Trip = new TravelCart();
            TripItems = new ObservableCollection<TravelCartItem>();
            TripTravellers = new ObservableCollection<Traveller>();
            TripDocuments = new ObservableCollection<AttachmentTravel>();
            TripComments = new ObservableCollection<Comment>();

            HasTripDocuments = false;
            HasTripComments = false;
            HasExpenseClaim = false;

            Result<List<TravelCart>?> result = await _tripItineraryRepository.GetTripListDetails(tripGuid);

            if (result.IsSuccess && result.Data is { Count: > 0 })
            {
                Trip = result.Data.First();

                // Only air, transfer, hotel, train and car sectors appear in the item list,
                // ordered by start time. Other sector types, such as expense claims, are left out
                // here but are checked later for HasExpenseClaim.
                var tripItems = Trip?.Items.Where(x => x.Sector?.Type == SectorType.Air
                || x.Sector?.Type == SectorType.Transfer
                || x.Sector?.Type == SectorType.Hotel
                || x.Sector?.Type == SectorType.Train
                || x.Sector?.Type == SectorType.Car)
                .OrderBy(x => x.BeginningDateTimeOfItem);

                if (tripItems != null)
                    TripItems = tripItems.ToObservableCollection();

                // The last row is flagged only after sorting. If this ran before ordering, a
                // different item would be marked as the final one.
                if (TripItems is not null && TripItems.Count > 0)
                    TripItems.Last().IsNotLastItem = false;

                // Travellers are added one at a time into the collection created at the top of
                // this method, so the bound collection instance is kept rather than replaced.
                if (Trip?.Travellers.Count > 0)
                {
                    foreach (var traveller in Trip?.Travellers ?? new List<Traveller>())
                        TripTravellers.Add(traveller);
                }
            }

            HasTripDocuments = Trip?.Attachments.Count > 0;
            if (Trip?.Attachments.Count > 0)
            {
                // Disable add and replace
                AttachmentReplaceAllowed = false;
                // When the trip already has attachments, replacing and adding through the base
                // class are switched off and removal is allowed. These flags are left untouched
                // when there are no attachments.
                MultipleAttachmentsAllowed = true;
                AllowAddingAttachments = false;
                HasTripDocuments = true;
                AllowAttachmentRemoval = true;
                // This call is async void and is not awaited, so the page shows content while
                // files are still downloading. TripDocuments is filled only when every download
                // has finished.
                downloadAttachments(Trip.Attachments);
            }
            else
            {
                HasTripDocuments = false;
            }

            HasTripComments = Trip?.Comments.Count > 0;
            if (Trip?.Comments.Count > 0)
            {
                HasTripComments = true;
                // The trip's comments are copied into a new observable collection, which replaces
                // the empty one set at the start of the load.
                TripComments = Trip?.Comments.ToObservableCollection();
            }
            else
            {
                HasTripComments = false;
            }

            // True when any item, including ones filtered out of TripItems, has the expense-claim
            // sector type; false when there is no trip.
            HasExpenseClaim = Trip?.Items.Any(x => x.Sector?.Type == SectorType.ExpenseClaims) ?? false;

            // Passing an empty string makes SetPageTitle build the title from the trip that was
            // just loaded.
            SetPageTitle("");
        }

        /// <summary>
        /// The claim page gets the cart's numeric Id and Name, not its Guid; both are null when no
        /// trip is loaded.
        /// </summary>
        private async void openExpenseClaimAction()
        {
            LoggingManager.Current.AddActionBreadcrumb("Claim Detail Overview");
            await NavigationHandler.NavigateToPageAsync(NavigationService,
                "ClaimDetailOverviewPage",
                new NavigationParameters {
                    { "CartId", Trip?.Id },
                    { "CartName", Trip?.Name }
                });
        }

        private void viewTripItemDocumentsAction(TravelCartItem? travelCartItem)
        {
        }

        /// <summary>
        /// Opens the base attachment menu for the tapped document. A delete chosen there comes back
        /// through OnAttachmentRemoved.
        /// </summary>
        private void showDocumentMenuAction(AttachmentTravel? travelCartItem)
        {
            ViewAttachmentMenuAction(travelCartItem);
        }

        private void viewTripItemCommentsAction(TravelCartItem? travelCartItem)
        {
        }

        /// <summary>
        /// The toggle is read again when the user taps, separately from ShowTransferUpdateButton,
        /// so nothing happens if the flag data is missing or not Available.
        /// </summary>
        private async void navigationToTransferUpdateAction(TravelCartItem? travelCartItem)
        {
            // check for feature flag to proceed
            var flagResult = RemoteConfigManager.Current.GetFeatureToggleConfig("itinerary-transfer-update-toggle").Data;
            if (flagResult is { VariationType: VariationType.Available })
            {
                // Feature is on, proceed
                LoggingManager.Current.AddActionBreadcrumb("Transfer Update");
                // The whole Trip object is passed along with the item number; a null item is sent
                // as -1 cast to short, to match the type of ItemNumber.
                await NavigationHandler.NavigateToPageAsync(NavigationService,
                    NavigationConstants.TransferProgressPage,
                    new NavigationParameters {
                        { "TripDetail", Trip },
                        { "ItemNumber", travelCartItem is not null ? travelCartItem.ItemNumber : (short)-1 }
                    });
            }
        }

        /// <summary>
        /// The clipboard is written on the main thread. The returned task is not awaited, so the
        /// command finishes before the copy does.
        /// </summary>
        private void copyConfirmationNumberAction(string confirmationNumber)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Clipboard.SetTextAsync(confirmationNumber);
            });
        }

        /// <summary>
        /// Only results from adding a document, selecting or taking a photo, or selecting a receipt
        /// go on to upload; any other status, or a null attachment, ends the action with no change.
        /// </summary>
        private async void addDocumentAction()
        {
            AttachmentActionResult<AttachmentTravel> actionResult = await AddAttachmentMenuAction();

            if (actionResult.Attachment is not null && (actionResult.Status == AttachmentStatusType.AddDocument || actionResult.Status == AttachmentStatusType.SelectPhoto || actionResult.Status == AttachmentStatusType.TakePhoto || actionResult.Status == AttachmentStatusType.SelectReceipt))
            {
                // The picked attachment is copied into a new AttachmentTravel tied to the current
                // trip's Guid and Id, with the general travel attachment type. An ItemNumber of 0
                // becomes -1: for example, an attachment picked with item 0 is uploaded and
                // refreshed as trip-level item -1.
                var travelAttachment = new AttachmentTravel
                {
                    Id = actionResult.Attachment.Id,
                    Guid = actionResult.Attachment.Guid,
                    Type = actionResult.Attachment.Type,
                    LocalPath = actionResult.Attachment.LocalPath,
                    ThumbnailPath = actionResult.Attachment.ThumbnailPath,
                    TypeId = Convert.ToInt16(AttachmentType.GeneralTravelAttachment),
                    Name = actionResult.Attachment.Name,
                    CleanName = actionResult.Attachment.CleanName,
                    Extension = actionResult.Attachment.Extension,
                    MimeType = actionResult.Attachment.MimeType,
                    IsLoading = actionResult.Attachment.IsLoading,
                    FileType = actionResult.Attachment.FileType,
                    Size = actionResult.Attachment.Size,
                    FileSize = actionResult.Attachment.FileSize,
                    SyncStatus = actionResult.Attachment.SyncStatus,
                    CartGuid = Trip.Guid,
                    CartId = Trip.Id,
                    CanDelete = actionResult.Attachment.CanDelete,
                    CategoryType = actionResult.Attachment.CategoryType,
                    ItemNumber = actionResult.Attachment.ItemNumber is 0 ? -1 : actionResult.Attachment.ItemNumber
                };

                // The base class stores the attachment before the branch, so the image editor and
                // the upload path both start from the saved copy.
                await SetAttachment(travelAttachment);
                ChangeContentStatus(LoadingStatus.ShowContent);

                // Images go to the editor first. The edited attachment comes back as
                // "EditTravelAttachment" in OnNavigatedTo, which uploads it; other file types are
                // uploaded right away.
                if (travelAttachment.FileType == AttachmentFileType.Image)
                {
                    var navigationParams = new NavigationParameters
                    {
                        { "EditTravelAttachment", travelAttachment }
                    };

                    LoggingManager.Current.AddActionBreadcrumb("Image Editor");
                    await NavigationHandler.NavigateToPageAsync(NavigationService, "ImageEditorPage",
                        navigationParams, true);
                }
                else
                {
                    await addReceipt(travelAttachment);
                }
            }
        }

        /// <summary>
        /// Reads the local file at LocalPath and uploads it as a stream for the given cart, item
        /// number and type. On success the list is refreshed for that item number; on failure the
        /// server message is shown. The stream is disposed after either outcome.
        /// </summary>
        private async Task addReceipt(AttachmentTravel travelAttachment)
        {
            ChangeContentStatus(LoadingStatus.Loading);

            // An attachment without both cart identifiers cannot be uploaded, so the method
            // returns before opening any file.
            if (travelAttachment.CartGuid is null || travelAttachment.CartId is null)
            {
                return;
            }

            // A null LocalPath is passed on as an empty path; what happens then depends on
            // FileManager.
            FileStream fileStream = FileManager.ReadFileFromPath(travelAttachment.LocalPath ?? "");

            var response = await _tripItineraryRepository.AddTripDocument(travelAttachment.CartGuid.Value, travelAttachment.CartId.Value, travelAttachment.ItemNumber, travelAttachment.TypeId, fileStream);
            if (response.IsSuccess)
            {
                await refreshDocumentsList(travelAttachment.ItemNumber, getFilePayload: true);
            }
            else
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), response.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
            }

            await fileStream.DisposeAsync();
        }

        /// <summary>
        /// Fetches the trip's documents for one item number, with or without file payloads, and
        /// replaces TripDocuments only on success. The loading status is set to ShowContent on both
        /// outcomes, so each caller's Loading state always ends here.
        /// </summary>
        private async Task refreshDocumentsList(int itemNumber, bool getFilePayload)
        {
            Result<List<AttachmentTravel>?> latestTravelAttachments = await _tripItineraryRepository.GetTripDocuments(
                Trip.Guid,
                Trip.Id,
                itemNumber,
                getFilePayload);
            if (latestTravelAttachments.IsSuccess)
            {
                TripDocuments = latestTravelAttachments.Data.ToObservableCollection();
            }

            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// Pull-to-refresh reloads the whole trip by its current Guid. It does not run
        /// checkFeatureVisibility again, so the section flags keep the values set during the first
        /// load.
        /// </summary>
        private async void refreshTripAction()
        {
            ChangeContentStatus(LoadingStatus.PullToRefresh);
            if (Trip != null)
                await retrieveItineraryDetails(Trip.Guid);
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// Refreshes only the trip-level document list (item -1), leaving items, travellers and
        /// comments as they are.
        /// </summary>
        private async void refreshTripDocumentsAction()
        {
            ChangeContentStatus(LoadingStatus.PullToRefresh);
            await refreshDocumentsList(-1, getFilePayload: true);
            ChangeContentStatus(LoadingStatus.ShowContent);
        }

        /// <summary>
        /// Reads eight remote toggles, and each one sets its flag only when the lookup succeeds and
        /// the variation is Available. A failed lookup leaves the flag at its current value, which
        /// is false unless an earlier call set it.
        /// </summary>
        private void checkFeatureVisibility()
        {
            var result = RemoteConfigManager.Current.GetFeatureToggleConfig("itinerary-attachments-toggle");
            if (result.IsSuccess && result.Data.VariationType == VariationType.Available)
            {
                ShowTripAttachments = true;
            }

            var result1 = RemoteConfigManager.Current.GetFeatureToggleConfig("itinerary-comments-toggle");
            if (result1.IsSuccess && result1.Data.VariationType == VariationType.Available)
            {
                ShowTripComments = true;
            }

            var result2 = RemoteConfigManager.Current.GetFeatureToggleConfig("itinerary-items-attachments-toggle");
            if (result2.IsSuccess && result2.Data.VariationType == VariationType.Available)
            {
                ShowAttachmentsButtons = true;
            }

            var result3 = RemoteConfigManager.Current.GetFeatureToggleConfig("itinerary-items-comments-toggle");
            if (result3.IsSuccess && result3.Data.VariationType == VariationType.Available)
            {
                ShowCommentsButtons = true;
            }

            var result4 = RemoteConfigManager.Current.GetFeatureToggleConfig("itinerary-item-flight-barcode-toggle");
            if (result4.IsSuccess && result4.Data.VariationType == VariationType.Available)
            {
                ShowFlightBarcodeButton = true;
            }

            var result5 = RemoteConfigManager.Current.GetFeatureToggleConfig("itinerary-item-flight-extras-toggle");
            if (result5.IsSuccess && result5.Data.VariationType == VariationType.Available)
            {
                ShowFlightExtrasButton = true;
            }

            var result6 = RemoteConfigManager.Current.GetFeatureToggleConfig("itinerary-item-hotel-map-toggle");
            if (result6.IsSuccess && result6.Data.VariationType == VariationType.Available)
            {
                ShowHotelMapButton = true;
            }

            var result7 = RemoteConfigManager.Current.GetFeatureToggleConfig("itinerary-transfer-update-toggle");
            if (result7.IsSuccess && result7.Data.VariationType == VariationType.Available)
            {
                ShowTransferUpdateButton = true;
            }
        }

        /// <summary>
        /// Downloads each document one after another and copies the local file details (path,
        /// thumbnail, size, sync status) onto the same object. Documents with an empty Guid are
        /// neither downloaded nor updated, but they stay in the final list.
        /// </summary>
        private async void downloadAttachments(List<AttachmentTravel> travelDocuments)
        {
            foreach (var travelDocument in travelDocuments)
            {
                if (travelDocument.Guid != Guid.Empty)
                {
                    var attachmentResult =
                        await _attachmentRepository.DownloadAndSaveAttachmentLocally(travelDocument.Guid, 0, travelDocument.Type, true);

                    if (attachmentResult.Data is not null)
                    {
                        travelDocument.CleanName = attachmentResult.Data.CleanName;
                        travelDocument.IsLoading = attachmentResult.Data.IsLoading;
                        travelDocument.LocalPath = attachmentResult.Data.LocalPath;
                        travelDocument.ThumbnailPath = attachmentResult.Data.ThumbnailPath;
                        travelDocument.Size = attachmentResult.Data.Size;
                        travelDocument.FileSize = attachmentResult.Data.FileSize;
                        travelDocument.SyncStatus = attachmentResult.Data.SyncStatus;
                    }

                    // UpdateAttachment runs for every document with a Guid, even when the download
                    // returned no data, in which case the document keeps its previous field
                    // values.
                    await UpdateAttachment(travelDocument);
                }
            }

            // A new collection of the same document objects replaces TripDocuments, so the bound
            // view picks up the downloaded details.
            TripDocuments = travelDocuments.ToObservableCollection();
        }

        /// <summary>
        /// Runs on every arrival, including the return from the image editor; the load itself
        /// happens in OnViewCreated.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // We need the parameters in order to reload the page
            // when we go back from other pages so save them.
            if (NavigationParameters.ContainsKey("Trip"))
            {
                // The stored parameters are replaced with the incoming ones only when the stored
                // set already holds a "Trip" key; otherwise the ones from the first navigation are
                // kept.
                NavigationParameters = parameters;
            }

            // An attachment coming back from the image editor under this key is uploaded through
            // the same path as a non-image document.
            if (parameters.TryGetValue("EditTravelAttachment", out AttachmentTravel editedReceipt))
            {
                await addReceipt(editedReceipt);
            }
        }
    }
}
