/*
 * A view model for a page that adds, edits or deletes one user loyalty entry with one scanned
 * attachment. When the view is created, viewSetup looks for a UserLoyalty under "SelectedLoyalty"
 * in the navigation parameters. If it finds one, it fills the shared UserLoyaltyContext with that
 * entry, the programme list and any stored scan; otherwise it shows an empty add page. The Number
 * and LoyaltyType properties read and write fields of that same context, so bindings, the type
 * picker, save and delete all act on one object. After a successful save or delete, the page goes
 * back and passes "RefreshLoyaltyList" set to true.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.Loyalties
{
    /// <summary>
    /// Builds on the file-manager base class, typed to the attachment model, which holds the
    /// current scan that save reads through GetCurrentAttachment.
    /// </summary>
    public class LoyaltyDetailViewModel : ValdaDorFileManagerViewModelBase<Models.DataModels.Attachments.Attachment>
    {
        private readonly IMyProfileRepository _myProfileRepository;
        private readonly ISearchMasterRepository _searchMasterRepository;
        private readonly IAttachmentRepository _attachmentRepository;
        private readonly IFileManager _fileManager;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Created once in the constructor and never replaced. The properties pass its fields by
        /// ref to SetProperty, so a write through the view model lands directly in the context that
        /// save sends to the repository.
        /// </summary>
        private readonly UserLoyaltyContext _context;

        /// <summary>
        /// True only when viewSetup found an entry to edit. It selects the analytics event name
        /// used on save.
        /// </summary>
        private bool _isEditing;

        public LoyaltyDetailViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IMyProfileRepository myProfileRepository,
            ISearchMasterRepository searchMasterRepository,
            IAttachmentRepository attachmentRepository,
            IFileManager fileManager,
            IDialogService dialogService) : base(navigationService, pageDialogService, fileManager, attachmentRepository)
        {
            _myProfileRepository = myProfileRepository;
            _searchMasterRepository = searchMasterRepository;
            _attachmentRepository = attachmentRepository;
            _fileManager = fileManager;
            _dialogService = dialogService;

            _context = new UserLoyaltyContext();

            // These settings on the base class allow a single scan and mark it as required, which
            // ValidateAttachments takes part in on save.
            MultipleAttachmentsAllowed = false;
            AttachmentRequired = true;

            ShouldGeneratePdfThumbnail = true;
            AllowAttachmentRemoval = true;
            AttachmentType = AttachmentType.Loyalty;

            SaveLoyaltyClickCommand = new DelegateCommand(saveLoyaltyAction);
            SelectLoyaltyTypeClickCommand = new DelegateCommand(selectLoyaltyTypeAction);
            DeleteLoyaltyClickCommand = new DelegateCommand(deleteLoyaltyAction);
        }

        /// <summary>
        /// All loading runs from here, after the view exists and NavigationParameters is available.
        /// </summary>
        protected override async Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// Loads the programme list with the argument false. A failed call stops the load only when
        /// there is also no cached data, so a failure that has a cache still goes on with
        /// loyaltyTypes.Data.
        /// </summary>
        private async Task setupDefaultContext(UserLoyalty loyalty)
        {
            var loyaltyTypes = await _searchMasterRepository.GetLoyaltyProgrammes(false);

            if (loyaltyTypes.HasFailed && !loyaltyTypes.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error), loyaltyTypes.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                // Returns before SetLoyalty, so the context keeps its empty defaults. viewSetup
                // sees NoContent and does not switch to ShowContent.
                ChangeContentStatus(LoadingStatus.NoContent);
                return;
            }

            var attachment = default(Models.DataModels.Attachments.Attachment);
            // A download runs only when the entry has an attachment with a non-empty Guid. With no
            // attachment, attachment stays null and the base class gets no scan.
            if (loyalty.Attachment != null && loyalty.Attachment.Guid != Guid.Empty)
            {
                var attachmentResult = await _attachmentRepository.DownloadAndSaveAttachmentLocally(loyalty.Attachment.Guid, 0, AttachmentType.Loyalty, true);
                attachment = attachmentResult.Data;
            }

            // The loyalty fields are copied whether or not a stored scan resolved.
            _context.SetLoyalty(loyalty, loyaltyTypes.Data, attachment);
            if (attachment != null)
            {
                // Hands the downloaded file to the base class so it becomes the current attachment
                // that save reads back later.
                await SetAttachmentWithGuid(attachment, true);
            }
        }

        private async Task viewSetup()
        {
            // The pattern check also covers a key whose value is not a UserLoyalty. That case
            // falls through to the add branch.
            if (NavigationParameters.ContainsKey("SelectedLoyalty") &&
                NavigationParameters["SelectedLoyalty"] is UserLoyalty loyalty)
            {
                // Set before loading, so edit-only parts of the view are bound while the data is
                // still loading.
                IsEditing = true;
                SetPageTitle("Edit Loyalty");

                ChangeContentStatus(LoadingStatus.Loading);

                await setupDefaultContext(loyalty);

                // Skipped when setupDefaultContext returned early with NoContent, so that status
                // stays.
                if (CurrentStatus != LoadingStatus.NoContent)
                    ChangeContentStatus(LoadingStatus.ShowContent);
            }
            else
            {
                SetPageTitle("Add Loyalty");
                ChangeContentStatus(LoadingStatus.ShowContent);
            }
        }

        /// <summary>
        /// A null or empty title becomes "", so PageTitle is never set to null.
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "";
            }
            else PageTitle = pageTitle;
        }

        #region Fields
        /// <summary>
        /// Returns the context's ValidatableObject itself. Views bind to its Value, and Validate on
        /// the context checks it.
        /// </summary>
        public ValidatableObject<string> Number
        {
            get => _context.Number;
            set => SetProperty(ref _context.Number, value);
        }

        public ValidatableObject<Models.DataModels.Search.MasterLoyaltyType> LoyaltyType
        {
            get => _context.LoyaltyType;
            set => SetProperty(ref _context.LoyaltyType, value);
        }

        public bool IsEditing
        {
            get => _isEditing;
            set => SetProperty(ref _isEditing, value);
        }

        #endregion

        #region Commands
        public DelegateCommand SaveLoyaltyClickCommand { get; }
        public DelegateCommand SelectLoyaltyTypeClickCommand { get; }
        public DelegateCommand DeleteLoyaltyClickCommand { get; }

        /// <summary>
        /// As async void, nothing awaits this method. The catch at the end takes any exception, and
        /// the page keeps whatever status was last set, which can be Loading.
        /// </summary>
        private async void saveLoyaltyAction()
        {
            try
            {
                // The single & evaluates both sides, so the attachment check runs even when the
                // context fields fail validation.
                if (_context.Validate() & ValidateAttachments())
                {
                    ChangeContentStatus(LoadingStatus.Loading);

                    System.IO.FileStream fileStream = null;
                    var attachment = GetCurrentAttachment(-99);

                    if (attachment != null)
                    {
                        // With a null LocalPath, fileStream stays null, and the check below
                        // rejects the attachment.
                        if (attachment.LocalPath != null)
                            fileStream = _fileManager.ReadFileFromPath(attachment.LocalPath);

                        // A missing or zero-length file is rejected before upload, and the page
                        // leaves the loading state so the user can pick another scan.
                        if (fileStream == null || fileStream.Length <= 0)
                        {
                            await PageDialogService.DisplayAlertAsync(
                                    LocalizationHelper.Localize(LocalizationKey.Error),
                                    LocalizationHelper.Localize(LocalizationKey.InvalidAttachment),
                                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                            ChangeContentStatus(LoadingStatus.ShowContent);
                            return;
                        }
                    }

                    // The scan is stored in the context before the repository call, so the context
                    // and the stream passed together describe the same file.
                    if (attachment != null)
                        _context.Attachment.Value = attachment;

                    // The repository call sits inside this check; an attachment without a local file
                    // was refused above.
                    if (fileStream != null)
                    {
                        var saveResponse = await _myProfileRepository.SaveUserLoyalty(_context, fileStream);

                        // On failure, the alert shows the repository's message and the page stays
                        // open with the entered values, so the user can try again.
                        if (saveResponse.HasFailed)
                        {
                            await PageDialogService.DisplayAlertAsync(
                                    LocalizationHelper.Localize(LocalizationKey.Error),
                                    saveResponse.UserMessage,
                                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

                            ChangeContentStatus(LoadingStatus.ShowContent);
                            return;
                        }
                    }

                    // The event name depends on whether the page was opened for an existing entry:
                    // for example, IsEditing true logs "Profile-LoyaltyCard-Save".
                    LogAnalyticsEvent(IsEditing ? "Profile-LoyaltyCard-Save" : "Profile-LoyaltyCard-Add");

                    await PageDialogService.DisplayAlertAsync(
                            LocalizationHelper.Localize(LocalizationKey.Success),
                            LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully),
                            LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    // The status is reset before navigating back, so the page does not stay in the
                    // loading state if navigation does not leave it.
                    ChangeContentStatus(LoadingStatus.ShowContent);

                    LoggingManager.Current.AddActionBreadcrumb($"Navigating To Previous Page - Successfully Saved Loyalty");
                    // The previous page receives this flag so it can reload its list.
                    await NavigationService.GoBackAsync(new NavigationParameters { { "RefreshLoyaltyList", true } });
                }
            }
            catch (Exception)
            {
                //something strange happened, but we do nothing...
            }
        }

        /// <summary>
        /// Returns at once if a dialog is already showing, so repeated taps do not stack pickers.
        /// </summary>
        private async void selectLoyaltyTypeAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen()) return;

            var dialogParameters = new DialogParameters
            {
                {
                    "PickerOptions",
                    new PickerOptionBase
                    {
                        ItemType = ValuePickerItemType.MasterLoyaltyType
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb($"Grouped Value Picker");
            // The picker is told which item kind to list through PickerOptionBase.ItemType. A
            // closed dialog without a selection leaves LoyaltyType unchanged.
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // This writes Value on the existing ValidatableObject rather than replacing it
                // through the LoyaltyType setter. A result whose Value is not a MasterLoyaltyType
                // becomes a new empty instance instead of null.
                LoyaltyType.Value = pickerResult.Value as Models.DataModels.Search.MasterLoyaltyType ?? new Models.DataModels.Search.MasterLoyaltyType();
            }
        }

        private async void deleteLoyaltyAction()
        {
            // DisplayAlertAsync with two buttons returns true for the accept button, here Yes.
            // Answering No leaves everything as it was.
            var mustDelete = await PageDialogService.DisplayAlertAsync(
                LocalizationHelper.Localize(LocalizationKey.Delete),
                LocalizationHelper.Localize(LocalizationKey.DeleteThisLoyalty),
                LocalizationHelper.Localize(LocalizationKey.Yes),
                LocalizationHelper.Localize(LocalizationKey.No));

            if (!mustDelete) return;

            ChangeContentStatus(LoadingStatus.Loading);

            // Deletes by the context Id, which SetLoyalty filled in edit mode.
            var saveResponse = await _myProfileRepository.DeleteUserLoyalty(_context.Id);

            // On failure, the status goes back to ShowContent so the user stays on the page with
            // the entry shown.
            if (saveResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(
                        LocalizationHelper.Localize(LocalizationKey.Error),
                        saveResponse.UserMessage,
                        LocalizationHelper.Localize(LocalizationKey.System_Ok));

                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }

            // Logged only after the repository reports success, before the confirmation alert.
            LogAnalyticsEvent("Profile-LoyaltyCard-Delete");

            await PageDialogService.DisplayAlertAsync(
                    LocalizationHelper.Localize(LocalizationKey.Success),
                    LocalizationHelper.Localize(LocalizationKey.DeletedSuccessfully),
                    LocalizationHelper.Localize(LocalizationKey.System_Ok));

            LoggingManager.Current.AddActionBreadcrumb($"Navigating To Previous Page - Successfully Deleted Loyalty");
            // Same flag as after saving, so the list page reloads and no longer shows the deleted
            // entry.
            await NavigationService.GoBackAsync(new NavigationParameters { { "RefreshLoyaltyList", true } });
        }
        #endregion
    }
}
