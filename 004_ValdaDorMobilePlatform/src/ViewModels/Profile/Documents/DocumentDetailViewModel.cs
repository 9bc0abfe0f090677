/*
 * Drives a page that adds or edits one profile document of a given type. When the view is created,
 * viewSetup reads the type options from the navigation parameters, picks which fields are visible
 * and which attachment type applies, and, when a saved document was also passed, loads countries
 * and its attachment into one shared UserDocumentContext. The bound properties read and write that
 * context directly, and the picker commands write picked dates and countries into its validatable
 * values. Saving validates the context with the type-specific rule, opens the single attachment
 * from disk and sends both to the profile repository; deleting sends the context's Id. Both
 * success paths go back with a RefreshDocumentList flag.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.IO;
using System.Reactive.Linq;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.CalendarPicker;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.ViewModels.Profile.Documents
{
    /// <summary>
    /// Gets its attachment handling, such as ValidateAttachments, GetCurrentAttachment and
    /// SetAttachmentWithGuid, from the file-manager base class, which is configured through the
    /// flags set in the constructor.
    /// </summary>
    public class DocumentDetailViewModel : ValdaDorFileManagerViewModelBase<Attachment>
    {
        #region --- Private ---

        private readonly IMyProfileRepository _myProfileRepository;
        private readonly ISearchMasterRepository _searchMasterRepository;
        private readonly IFileManager _fileManager;
        private readonly IAttachmentRepository _attachmentRepository;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// The page's one form state. Visibility setup, loading a saved document, the bound
        /// properties, validation, save and delete all read or write this single instance, which is
        /// created empty in the constructor and never replaced.
        /// </summary>
        private readonly UserDocumentContext _context;

        #endregion

        public DocumentDetailViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IMyProfileRepository myProfileRepository,
            ISearchMasterRepository searchMasterRepository,
            IFileManager fileManager,
            IAttachmentRepository attachmentRepository,
            IDialogService dialogService)
            : base(navigationService, pageDialogService, fileManager, attachmentRepository)
        {
            _myProfileRepository = myProfileRepository;
            _searchMasterRepository = searchMasterRepository;
            // The file manager and attachment repository also go to the base constructor, and are
            // kept here because save reads the file and setupDefaultContext downloads the saved
            // attachment.
            _fileManager = fileManager;
            _attachmentRepository = attachmentRepository;
            _dialogService = dialogService;
            _context = new UserDocumentContext();

            // These base settings are fixed in the constructor, before OnViewCreated or any
            // command can run.
            MultipleAttachmentsAllowed = false;
            AttachmentRequired = true;
            AllowAttachmentRemoval = true;
            ShouldGeneratePdfThumbnail = true;

            // Each command wraps an async void handler, so Execute returns when the handler first
            // awaits and the handler finishes on its own afterwards.
            SaveDocumentClickCommand = new DelegateCommand(saveDocumentAction);
            SelectExpiryDateClickCommand = new DelegateCommand(selectExpiryDateAction);
            SelectDateAdministeredClickCommand = new DelegateCommand(selectDateAdministeredAction);
            SelectCountryClickCommand = new DelegateCommand(selectCountryAction);
            DeleteDocumentClickCommand = new DelegateCommand(deleteDocumentAction);
        }

        /// <summary>
        /// Setup depends on NavigationParameters already holding the values passed by the page that
        /// navigated here.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnViewCreated()
        {
            await viewSetup();
        }

        /// <summary>
        /// Edit-mode loading: fetches the country list, downloads the saved attachment if there is
        /// one, fills the context from the document and hands the attachment to the base. A country
        /// failure with no cache ends the page instead.
        /// </summary>
        private async System.Threading.Tasks.Task setupDefaultContext(UserDocument document)
        {
            var countries = await _searchMasterRepository.GetCountries(true);
            // A failed call that still has cached countries carries on with the cached list; only
            // a failure with no cache shows the message and navigates back.
            if (countries.HasFailed && !countries.HasCachedData)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), countries.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.NoContent);
                LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Failed To Get Countries");
                await NavigationService.GoBackAsync();
                return;
            }

            Attachment attachment = null;
            // An attachment with an empty Guid counts as none, so the download is skipped and
            // attachment stays null.
            if (document.Attachment != null && document.Attachment.Guid != Guid.Empty)
            {
                var attachmentResult = await _attachmentRepository.DownloadAndSaveAttachmentLocally(document.Attachment.Guid, 0, AttachmentType.UserProfileGeneralAttachment, true);
                attachment = attachmentResult.Data;
            }

            // The context is filled from the saved document whenever the type options exist,
            // with or without a downloaded attachment.
            if (DocumentOptions != null)
                _context.SetUserDocument(DocumentOptions, document, countries.Data, attachment);

            // Also runs when attachment is null, that is, when the document had no attachment.
            await SetAttachmentWithGuid(attachment, true);
        }

        /// <summary>
        /// Two independent lookups: the first picks the document type and field layout, the second
        /// decides between edit and add mode. Any exception thrown during setup is caught and
        /// dropped by the catch below.
        /// </summary>
        private async System.Threading.Tasks.Task viewSetup()
        {
            try
            {
                // If the key is missing or holds another type, DocumentOptions stays null: the
                // title becomes "Add " or "Edit " with nothing after it, since the
                // null-conditional yields null inside the interpolation, and save returns at once.
                if (NavigationParameters.ContainsKey("DocumentTypeOptions") && NavigationParameters["DocumentTypeOptions"] is DocumentTypeOptions options)
                {
                    DocumentOptions = options;
                    // Runs before the selected-document branch, so in edit mode the later
                    // SetUserDocument call in setupDefaultContext is applied on top of this
                    // default state.
                    _context.SetDefaultDocument(DocumentOptions, options.DocumentType);

                    // The type checks run in this order and the first true one wins. A type
                    // matching none of them leaves every optional field hidden and AttachmentType
                    // unchanged.
                    if (DocumentOptions.IsGeneralType)
                    {
                        IsNumberFieldVisible = true;
                        IsDescriptionFieldVisible = true;
                        IsExpiryDateVisible = true;
                        AttachmentType = AttachmentType.UserProfileGeneralAttachment;
                    }
                    else if (DocumentOptions.IsVisa)
                    {
                        IsNumberFieldVisible = true;
                        IsCountryVisible = true;
                        IsDescriptionFieldVisible = true;
                        IsExpiryDateVisible = true;
                        IsMultiEntryVisaVisible = true;
                        AttachmentType = AttachmentType.VisaDocument;
                    }
                    else if (DocumentOptions.IsPassport)
                    {
                        IsNumberFieldVisible = true;
                        IsCountryVisible = true;
                        IsExpiryDateVisible = true;
                        IsDefaultVisible = true;
                        AttachmentType = AttachmentType.Passport;
                    }
                    else if (DocumentOptions.IsDriversLicense)
                    {
                        IsNumberFieldVisible = true;
                        IsCountryVisible = true;
                        IsExpiryDateVisible = true;
                        IsDefaultVisible = true;
                        AttachmentType = AttachmentType.DriversLicence1;
                    }
                    else if (DocumentOptions.IsVaccination)
                    {
                        // Vaccination is the only layout showing date administered, and it hides
                        // the number field.
                        IsDescriptionFieldVisible = true;
                        IsCountryVisible = true;
                        IsExpiryDateVisible = true;
                        IsDateAdministeredVisible = true;
                        AttachmentType = AttachmentType.UserProfileGeneralAttachment;
                    }
                    else if (DocumentOptions.IsGautrain)
                    {
                        // The Gautrain layout shows only the number field.
                        IsNumberFieldVisible = true;
                        AttachmentType = AttachmentType.UserProfileGeneralAttachment;
                    }
                }

                if (NavigationParameters.ContainsKey("SelectedDocument") && NavigationParameters["SelectedDocument"] is UserDocument document)
                {
                    IsEditing = true;
                    // Overrides the type set by SetDefaultDocument with the saved document's own
                    // type.
                    _context.Type = document.Type;
                    SetPageTitle($"Edit {DocumentOptions?.DocumentTypeName}");
                    // The loading state and hidden status cover the country and attachment
                    // downloads; both are reset after setupDefaultContext returns.
                    ChangeContentStatus(LoadingStatus.Loading);
                    IsStatusVisible = false;

                    await setupDefaultContext(document);

                    // Expiry display values are taken as they come from the document, after the
                    // context is filled.
                    IsExpired = document.IsExpired;
                    ExpiredHeaderColour = document.ExpiredHeaderColor;
                    ExpiredText = document.ExpiredText;

                    ChangeContentStatus(LoadingStatus.ShowContent);
                    IsStatusVisible = true;
                }
                else
                {
                    // Add mode needs no download, so content shows at once and the status stays
                    // hidden.
                    SetPageTitle($"Add {DocumentOptions?.DocumentTypeName}");
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    IsStatusVisible = false;
                }

            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Null and empty both give an empty title; any other string is used as given, for example
        /// "Add Passport".
        /// </summary>
        public override void SetPageTitle(string pageTitle = "")
        {
            if (string.IsNullOrEmpty(pageTitle))
            {
                PageTitle = "";
            }
            else
                PageTitle = pageTitle;
        }

        #region --- Public Properties ---

        private DocumentTypeOptions _documentOptions;
        /// <summary>
        /// Private and set only in viewSetup; null means no type options arrived.
        /// saveDocumentAction uses it to choose the validator and returns early when it is null.
        /// </summary>
        private DocumentTypeOptions DocumentOptions
        {
            get => _documentOptions;
            set => SetProperty(ref _documentOptions, value);
        }

        private bool _isStatusVisible;
        public bool IsStatusVisible
        {
            get => _isStatusVisible;
            set => SetProperty(ref _isStatusVisible, value);
        }

        #region --- Context ---

        /// <summary>
        /// Each property passes a field of _context by ref, so SetProperty writes straight into the
        /// context that validation and SaveUserDocument read. The pickers set Value on the existing
        /// object instead of replacing it.
        /// </summary>
        public ValidatableObject<string> Number
        {
            get => _context.Number;
            set => SetProperty(ref _context.Number, value);
        }

        public ValidatableObject<string> Description
        {
            get => _context.Description;
            set => SetProperty(ref _context.Description, value);
        }

        public ValidatableObject<MasterCountry> Country
        {
            get => _context.Country;
            set => SetProperty(ref _context.Country, value);
        }

        public ValidatableObject<DateTime?> ExpiryDate
        {
            get => _context.ExpiryDate;
            set => SetProperty(ref _context.ExpiryDate, value);
        }

        public ValidatableObject<bool> IsDefault
        {
            get => _context.IsDefault;
            set => SetProperty(ref _context.IsDefault, value);
        }

        public ValidatableObject<bool> IsMultiEntryVisa
        {
            get => _context.IsMultiEntryVisa;
            set => SetProperty(ref _context.IsMultiEntryVisa, value);
        }

        public ValidatableObject<DateTime?> DateAdministered
        {
            get => _context.DateAdministered;
            set => SetProperty(ref _context.DateAdministered, value);
        }
        #endregion

        private bool _isEditing;
        public bool IsEditing
        {
            get => _isEditing;
            set => SetProperty(ref _isEditing, value);
        }

        private bool _isExpired;
        /// <summary>
        /// Set-only; in edit mode it takes the document's IsExpired value.
        /// </summary>
        private bool IsExpired { set => SetProperty(ref _isExpired, value); }

        private Color _expiredHeaderColour;
        public Color ExpiredHeaderColour
        {
            get => _expiredHeaderColour;
            set => SetProperty(ref _expiredHeaderColour, value);
        }

        private string _expiredText;
        public string ExpiredText
        {
            get => _expiredText;
            set => SetProperty(ref _expiredText, value);
        }

        #region --- Field visibility

        private bool _isDescriptionFieldVisible;
        public bool IsDescriptionFieldVisible
        {
            get => _isDescriptionFieldVisible;
            set => SetProperty(ref _isDescriptionFieldVisible, value);
        }

        private bool _isNumberFieldVisible;
        public bool IsNumberFieldVisible
        {
            get => _isNumberFieldVisible;
            set => SetProperty(ref _isNumberFieldVisible, value);
        }

        private bool _isCountryVisible;
        public bool IsCountryVisible
        {
            get => _isCountryVisible;
            set => SetProperty(ref _isCountryVisible, value);
        }

        private bool _isExpiryDateVisible;
        public bool IsExpiryDateVisible
        {
            get => _isExpiryDateVisible;
            set => SetProperty(ref _isExpiryDateVisible, value);
        }

        private bool _isDefaultVisible;
        public bool IsDefaultVisible
        {
            get => _isDefaultVisible;
            set => SetProperty(ref _isDefaultVisible, value);
        }

        private bool _isMultiEntryVisaVisible;
        public bool IsMultiEntryVisaVisible
        {
            get => _isMultiEntryVisaVisible;
            set => SetProperty(ref _isMultiEntryVisaVisible, value);
        }

        private bool _isDateAdministeredVisible;
        public bool IsDateAdministeredVisible
        {
            get => _isDateAdministeredVisible;
            set => SetProperty(ref _isDateAdministeredVisible, value);
        }

        #endregion

        #endregion

        #region Commands

        public DelegateCommand SaveDocumentClickCommand { get; }
        public DelegateCommand SelectExpiryDateClickCommand { get; }
        public DelegateCommand SelectDateAdministeredClickCommand { get; }
        public DelegateCommand SelectCountryClickCommand { get; }
        public DelegateCommand DeleteDocumentClickCommand { get; }

        /// <summary>
        /// Validates the form for the current type, uploads the attachment with the context, then
        /// confirms and navigates back; any failure shows a message and keeps the user on the page.
        /// </summary>
        private async void saveDocumentAction()
        {
            // Called before the null check so its result is ready for every branch. Because it is
            // already computed, each branch below runs both the type validator and the attachment
            // check in one tap, even when the type validator fails.
            var validAttachments = ValidateAttachments();
            if (DocumentOptions == null)
                return;
               
            if (DocumentOptions.IsGeneralType)
            {
                if (!_context.ValidateGeneralDocument() || !validAttachments)
                    return;
                LogAnalyticsEvent("Profile-GeneralDocument-Save");
            }
            else if (DocumentOptions.IsPassport)
            {
                if (!_context.ValidatePassport() || !validAttachments)
                    return;

                LogAnalyticsEvent("Profile-Passport-Save");
            }
            else if (DocumentOptions.IsVisa)
            {
                if (!_context.ValidateVisa() || !validAttachments)
                    return;

                LogAnalyticsEvent("Profile-Visa-Save");
            }
            else if (DocumentOptions.IsDriversLicense)
            {
                if (!_context.ValidateDriversLicense()|| !validAttachments)
                    return;

                LogAnalyticsEvent("Profile-DriversLicense-Save");
            }
            else if (DocumentOptions.IsVaccination)
            {
                if (!_context.ValidateVaccination() || !validAttachments)
                    return;

                LogAnalyticsEvent("Profile-Vaccination-Save");
            }
            else if (DocumentOptions.IsGautrain)
            {
                if (!_context.ValidateGautrainCard() || !validAttachments)
                    return;

                LogAnalyticsEvent("Profile-Gautrain-Save");
            }
            else
            {
                // Fallback for options that match no known type: generic validation, logged under
                // the general-document event name.
                if (!_context.Validate() || !validAttachments)
                    return;
                LogAnalyticsEvent("Profile-GeneralDocument-Save");
            }

            // Loading is shown only after validation passes, and every later exit sets the content
            // back to shown.
            ChangeContentStatus(LoadingStatus.Loading);
            FileStream fileStream = null;

            // A null result skips the file checks, leaving fileStream null.
            var currentAttachment = GetCurrentAttachment(-99);

            if (currentAttachment != null)
            {
                // A null LocalPath leaves fileStream null, which the next check rejects.
                if (currentAttachment.LocalPath != null)
                    fileStream = _fileManager.ReadFileFromPath(currentAttachment.LocalPath);

                // A missing or empty file is rejected with an invalid-PDF message and the spinner
                // is cleared, so nothing is uploaded and the user stays on the page.
                if (fileStream == null || fileStream.Length <= 0)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops),
                       LocalizationHelper.Localize(LocalizationKey.Dialog_InvalidPdfSelected),
                       LocalizationHelper.Localize(LocalizationKey.System_Ok));

                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }

                // The attachment is put into the context only after its file passed the check, so
                // the repository receives context and stream together.
                _context.Attachment.Value = currentAttachment;
            }

            // SaveUserDocument is only called when a file stream was opened. With no current
            // attachment, nothing is sent to the repository, yet the save-success dialog still
            // shows and the page navigates back.
            if (fileStream != null)
            {
                // The open stream goes to the repository along with the context; this method does
                // not close it.
                var saveResponse = await _myProfileRepository.SaveUserDocument(_context, fileStream);

                // On failure the repository's message is shown and the page stays as it is, so the
                // filled form can be saved again.
                if (saveResponse.HasFailed)
                {
                    await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), saveResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                    ChangeContentStatus(LoadingStatus.ShowContent);
                    return;
                }
            }

            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Document_SaveTitle), LocalizationHelper.Localize(LocalizationKey.SavedSuccessfully), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            ChangeContentStatus(LoadingStatus.ShowContent);
            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Saved Document");
            // RefreshDocumentList = true is passed back to the previous page.
            await NavigationService.GoBackAsync(new NavigationParameters { { "RefreshDocumentList", true } });
        }

        /// <summary>
        /// Opens the calendar with the current expiry date selected and a range from now up to
        /// fifty years ahead; the guard stops a second dialog opening over one already shown.
        /// </summary>
        private async void selectExpiryDateAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters
            {
                {
                    "CalendarOptions", new CalendarPickerOptions
                    {
                        SelectedDate = ExpiryDate.Value,
                        MaximumDate = DateTime.Now.AddYears(50),
                        MinimumDate = DateTime.Now,
                        SelectionMode = Syncfusion.SfCalendar.XForms.SelectionMode.SingleSelection
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Calendar Picker");
            var result = await _dialogService.ShowDialogAsync("CalendarPickerDialog", dialogParameters);

            // Only a result of the expected type is applied; closing the dialog without a pick
            // leaves ExpiryDate as it was.
            if (result.Parameters.ContainsKey("SelectedCalendarResult") &&
                result.Parameters["SelectedCalendarResult"] is CalendarPickerResult calendarResult)
            {
                ExpiryDate.Value = calendarResult.SelectedDate;
            }
        }

        /// <summary>
        /// Same flow as the expiry picker, but the range starts five years back, so a past date can
        /// be chosen.
        /// </summary>
        private async void selectDateAdministeredAction()
        {
            if (DialogNavigationHelper.CheckIfDialogAlreadyOpen())
                return;

            var dialogParameters = new DialogParameters
            {
                {
                    "CalendarOptions", new CalendarPickerOptions
                    {
                        SelectedDate = DateAdministered.Value,
                        MaximumDate = DateTime.Now.AddYears(50),
                        MinimumDate = DateTime.Now.AddYears(-5),
                        SelectionMode = Syncfusion.SfCalendar.XForms.SelectionMode.SingleSelection
                    }
                }
            };

            LoggingManager.Current.AddActionBreadcrumb("Calendar Picker");
            var result = await _dialogService.ShowDialogAsync("CalendarPickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedCalendarResult") &&
                result.Parameters["SelectedCalendarResult"] is CalendarPickerResult calendarResult)
            {
                DateAdministered.Value = calendarResult.SelectedDate;
            }
        }

        /// <summary>
        /// Opens the grouped value picker listing master countries, guarded against a second open
        /// dialog.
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

            LoggingManager.Current.AddActionBreadcrumb("Grouped Value Picker");
            var result = await _dialogService.ShowDialogAsync("GroupedValuePickerDialog", dialogParameters);

            if (result.Parameters.ContainsKey("SelectedPickerResult") &&
                result.Parameters["SelectedPickerResult"] is PickerResult pickerResult)
            {
                // A picked value that is not a MasterCountry becomes an empty MasterCountry, so
                // Country.Value is not set to null by a pick.
                Country.Value = pickerResult.Value is MasterCountry value ? value : new MasterCountry();
            }
        }

        /// <summary>
        /// Asks for confirmation first; choosing Cancel returns with no change and no loading
        /// state.
        /// </summary>
        private async void deleteDocumentAction()
        {
            var mustDelete = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.System_Warning), LocalizationHelper.Localize(LocalizationKey.DeleteThisDocument), LocalizationHelper.Localize(LocalizationKey.Delete), LocalizationHelper.Localize(LocalizationKey.Cancel));

            if (!mustDelete)
                return;

            ChangeContentStatus(LoadingStatus.Loading);
            // Deletes by the context's Id, which in edit mode comes from the saved document.
            var saveResponse = await _myProfileRepository.DeleteUserDocument(_context.Id);

            if (saveResponse.HasFailed)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Oops), saveResponse.UserMessage, LocalizationHelper.Localize(LocalizationKey.System_Ok));
                ChangeContentStatus(LoadingStatus.ShowContent);
                return;
            }
            // Logged only after a successful delete, whereas save logs its event before the upload
            // runs.
            LogAnalyticsEvent("Profile-Document-Delete");
            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Title_Deleted), LocalizationHelper.Localize(LocalizationKey.DocumentDeleted), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            LoggingManager.Current.AddActionBreadcrumb("Navigating To Previous Page - Successfully Deleted Document");
            await NavigationService.GoBackAsync(new NavigationParameters { { "RefreshDocumentList", true } });
        }

        #endregion
    }
}
