/*
 * Keeps an editable list of file attachments for a page and drives the action sheets used to view,
 * add, replace and remove them. The list always holds at least one entry: when it would be empty,
 * a placeholder item with FileType NotAttachment stands in, and adding a real attachment removes
 * that placeholder first. AddAttachmentMenuAction and fullAttachmentMenuAction each create a fresh
 * _tcs, and the button handlers complete it with an AttachmentActionResult. The document, photo
 * and camera handlers save the chosen file locally and pass it to addNewAttachment. That method
 * inserts the file, updates the selection, optionally uploads it for OCR, and then calls the
 * OnAttachmentUpdated hook.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Syncfusion.SfPdfViewer.XForms;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Platform.Base.ViewModel.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt;
using ValdaDor.Mobile.Platform.Models.DataModels.Navigation;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.Sync;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.Navigation;
using ValdaDor.Mobile.Services.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using IMedia = Plugin.Media.Abstractions.IMedia;
using Permissions = Xamarin.Essentials.Permissions;

namespace ValdaDor.Mobile.Platform.Base.ViewModel;

public abstract class ValdaDorFileManagerViewModelBase<TAttachmentType> : ValdaDorPermissionViewModelBase where TAttachmentType : Attachment, new()
{
    /// <summary>
    /// Shared completion source for the current menu session. Each new menu replaces it, so a
    /// handler from an older sheet completes whichever task is current when it runs. Handlers use
    /// TrySetResult, so only the first result for a session counts.
    /// </summary>
    private TaskCompletionSource<AttachmentActionResult<TAttachmentType>> _tcs;

    public readonly IFileManager FileManager;
    public readonly IAttachmentRepository AttachmentRepository;

    private ObservableCollection<TAttachmentType> _attachmentsList;
    private int _selectedIndex;
    private TAttachmentType _selectedAttachment;
    private bool _allowAddingAttachments;

    private bool _multipleAttachmentsAllowed;
    private bool _attachmentReplaceAllowed;

    private bool _attachmentRequired;
    private bool _isAttachmentsValid;
    private string _validationMessage;

    private bool _showAttachmentList;
    private bool _allowAttachmentRemoval;
    private bool _autoUpdateAttachmentList;
    private bool _shouldGeneratePdfThumbnail;
    private bool _insertAtFront;
    private bool _isAttachmentsEditable;
    private bool _allowReceiptSelection;
    private AttachmentType _attachmentType;
    private bool _uploadForOcr = false;

    /// <summary>
    /// Requires Prism navigation and dialog services, which the base class uses for alerts and
    /// action sheets. The file manager saves, reads and opens local files. The repository downloads
    /// and uploads attachments.
    /// </summary>
    public ValdaDorFileManagerViewModelBase(INavigationService navigationService,
        IPageDialogService pageDialogService, IFileManager fileManager, IAttachmentRepository attachmentRepository) : base(navigationService, pageDialogService)
    {
        FileManager = fileManager;
        AttachmentRepository = attachmentRepository;
        CurrentAttachment = default;
        AllowAddingAttachments = true;
        _tcs = null;
        // setupDefaultContext replaces this empty collection with a single-placeholder list at the
        // end of the constructor.
        _attachmentsList = new ObservableCollection<TAttachmentType>();
        _selectedAttachment = default;
        _validationMessage = "";

        // The command is created before setupDefaultContext runs, so it exists before any default
        // property change is raised.
        FullAttachmentMenuClickCommand = new DelegateCommand(fullAttachmentMenuAction);
        setupDefaultContext();
    }

    /// <summary>
    /// The attachment the menus act on. The SelectedIndex setter keeps it in sync, and the
    /// list-changing methods set it directly. It can be null when the index is outside the list.
    /// </summary>
    private TAttachmentType CurrentAttachment { get; set; }

    /// <summary>
    /// No-op hook that derived classes override. addNewAttachment awaits it after a new file is
    /// added, but not when an OCR upload fails for an AttachmentOcr.
    /// </summary>
    protected virtual Task OnAttachmentUpdated(TAttachmentType attachment)
    {
        return Task.FromResult(0);
    }

    /// <summary>
    /// No-op hook awaited by removeAttachment. It receives the attachment selected after the
    /// removal, or the removed argument when nothing is left to select.
    /// </summary>
    protected virtual Task OnAttachmentRemoved(TAttachmentType attachment)
    {
        return Task.FromResult(0);
    }

    private void setupDefaultContext()
    {
        // Starts with one placeholder so the view always has an item to show. ValidateAttachments
        // treats this placeholder as "no attachment".
        AttachmentsList = new ObservableCollection<TAttachmentType>{new TAttachmentType{ FileType = AttachmentFileType.NotAttachment}};
        ShowAttachmentList = true;
        IsAttachmentsValid = true;
        AutoUpdateAttachmentList = true;
        SelectedIndex = 0;
        IsAttachmentsEditable = true;
        InsertAtFront = false;
        UploadForOcr = false;
    }

    public ObservableCollection<TAttachmentType> AttachmentsList
    {
        get => _attachmentsList;
        set => SetProperty(ref _attachmentsList, value);
    }

    /// <summary>
    /// Index into AttachmentsList that drives CurrentAttachment. Values outside the list, including
    /// -1, leave CurrentAttachment null because ElementAtOrDefault returns default for them.
    /// </summary>
    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            if (_selectedIndex != value)
            {
                SetProperty(ref _selectedIndex, value);
            }
            // Notifies even when the value did not change, so a bound control re-reads the
            // position. A real change raises the notification twice, once from SetProperty and
            // once here.
            RaisePropertyChanged(nameof(SelectedIndex));
            CurrentAttachment = GetCurrentAttachment();
        }
    }

    /// <summary>
    /// Setting this moves SelectedIndex to match. A null value selects the last item, and an item
    /// not in the list gives -1. The SelectedIndex setter then recomputes CurrentAttachment from
    /// that index, overwriting the value assigned just before.
    /// </summary>
    public TAttachmentType SelectedAttachment
    {
        get => _selectedAttachment;
        set
        {
            SetProperty(ref _selectedAttachment, value);
            CurrentAttachment = value;
            SelectedIndex = GetCurrentIndex(value);
        }
    }

    public bool AllowAddingAttachments
    {
        get => _allowAddingAttachments;
        set => SetProperty(ref _allowAddingAttachments, value);
    }

    public bool MultipleAttachmentsAllowed
    {
        get => _multipleAttachmentsAllowed;
        set => SetProperty(ref _multipleAttachmentsAllowed, value);
    }

    public bool AttachmentReplaceAllowed
    {
        get => _attachmentReplaceAllowed;
        set => SetProperty(ref _attachmentReplaceAllowed, value);
    }

    public bool AttachmentRequired
    {
        get => _attachmentRequired;
        set => SetProperty(ref _attachmentRequired, value);
    }

    public bool IsAttachmentsValid
    {
        get => _isAttachmentsValid;
        set => SetProperty(ref _isAttachmentsValid, value);
    }

    public string ValidationMessage
    {
        get => _validationMessage;
        set => SetProperty(ref _validationMessage, value);
    }

    public bool ShowAttachmentList
    {
        get => _showAttachmentList;
        // Only updateViewState changes this, from the list count; the setter is private.
        private set => SetProperty(ref _showAttachmentList, value);
    }

    public bool AllowAttachmentRemoval
    {
        get => _allowAttachmentRemoval;
        set => SetProperty(ref _allowAttachmentRemoval, value);
    }

    public bool AutoUpdateAttachmentList
    {
        get => _autoUpdateAttachmentList;
        set => SetProperty(ref _autoUpdateAttachmentList, value);
    }

    public bool ShouldGeneratePdfThumbnail
    {
        get => _shouldGeneratePdfThumbnail;
        set => SetProperty(ref _shouldGeneratePdfThumbnail, value);
    }

    public bool InsertAtFront
    {
        get => _insertAtFront;
        set => SetProperty(ref _insertAtFront, value);
    }
    
    public bool IsAttachmentsEditable
    {
        get => _isAttachmentsEditable;
        set => SetProperty(ref _isAttachmentsEditable, value);
    }

    public bool AllowReceiptSelection
    {
        get => _allowReceiptSelection;
        set => SetProperty(ref _allowReceiptSelection, value);
    }

    public AttachmentType AttachmentType
    {
        get => _attachmentType;
        set => SetProperty(ref _attachmentType, value);
    }

    public bool UploadForOcr
    {
        get => _uploadForOcr;
        set => SetProperty(ref _uploadForOcr, value);
    }

    public DelegateCommand FullAttachmentMenuClickCommand { get; }

    /// <summary>
    /// Shows an add-only menu and returns the outcome of whichever handler finishes first. With
    /// replaceAttachment set, the document, photo and camera handlers first remove the attachment
    /// at SelectedIndex. The receipt button ignores this flag.
    /// </summary>
    public async Task<AttachmentActionResult<TAttachmentType>> AddAttachmentMenuAction(bool replaceAttachment = false)
    {
        var buttons = new List<IActionSheetButton>();
        
        // A new completion source must exist before the buttons are built, because their handlers
        // complete _tcs when they run.
        _tcs = new TaskCompletionSource<AttachmentActionResult<TAttachmentType>>();

        buttons.Add(addDocumentButton(replaceAttachment));

        buttons.Add(selectPhotoButton(replaceAttachment));

        buttons.Add(takePhotoButton(replaceAttachment));

        if (AllowReceiptSelection)
        {
            buttons.Add(selectReceiptButton());
        }

        buttons.Add(cancelButton());

        await PageDialogService.DisplayActionSheetAsync(LocalizationHelper.Localize(LocalizationKey.SelectAction), buttons.ToArray());

        // If a handler returns without completing the task, this await never finishes.
        return await _tcs.Task;
    }

    /// <summary>
    /// Opens an attachment for viewing and reports the outcome through the optional tcs. With no
    /// tcs supplied, the result is simply dropped. Every return path puts the page back to
    /// ShowContent after showing Loading.
    /// </summary>
    public async Task ViewAttachmentAction(TAttachmentType attachment, TaskCompletionSource<AttachmentActionResult<TAttachmentType>> tcs = null)
    {
        ChangeContentStatus(LoadingStatus.Loading);
        
        if (attachment == null)
        {
            tcs?.SetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.OpenFileFailure));
            ChangeContentStatus(LoadingStatus.ShowContent);
            return;
        }
        
        var storagePermission = await CheckStoragePermissions();
        if (!storagePermission)
        {
            tcs?.SetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.PermissionFailure));
            ChangeContentStatus(LoadingStatus.ShowContent);
            return;
        }

        // An empty Guid with a local path marks a file that was added on the device and has no
        // server copy yet, so it is opened directly without a download. addNewAttachment creates
        // attachments in this state.
        if (attachment.Guid == Guid.Empty && !string.IsNullOrEmpty(attachment.LocalPath))
        {
            FileManager.OpenFile(attachment.LocalPath);
            ChangeContentStatus(LoadingStatus.ShowContent);
            tcs?.SetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.ViewAttachment));
            return;
        }

        // Any other attachment is fetched by Guid, Id and Type. The file is then opened from the
        // local path in the response.
        var attachmentResponse = await AttachmentRepository.DownloadAndSaveAttachmentLocally(attachment.Guid, attachment.Id, attachment.Type);

        if (attachmentResponse.HasFailed)
        {
            await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                LocalizationHelper.Localize(LocalizationKey.DocumentsUnableToDownload), LocalizationHelper.Localize(LocalizationKey.System_Ok));
            
            ChangeContentStatus(LoadingStatus.ShowContent);
            tcs?.SetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.OpenFileFailure));
            return;
        }

        FileManager.OpenFile(attachmentResponse.Data.LocalPath);
        tcs?.SetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.ViewAttachment));
        ChangeContentStatus(LoadingStatus.ShowContent);
    }

    /// <summary>
    /// Lets a derived page open the full menu for a specific item without first changing the
    /// selection.
    /// </summary>
    protected void ViewAttachmentMenuAction(TAttachmentType attachment)
    {
        CurrentAttachment = attachment;
        fullAttachmentMenuAction();
    }

    /// <summary>
    /// async void because it runs as the DelegateCommand action. The _tcs it creates is not awaited
    /// here; the view and remove buttons receive it, and the picker handlers complete it.
    /// </summary>
    private async void fullAttachmentMenuAction()
    {
        var buttons = new List<IActionSheetButton>();
        _tcs = new TaskCompletionSource<AttachmentActionResult<TAttachmentType>>();
        
        // An attachment with a local file gets view and edit options. The placeholder and entries
        // without a path get the add options directly.
        if (!string.IsNullOrEmpty(CurrentAttachment?.LocalPath))
        {
            buttons.Add(viewAttachmentButton(_tcs));

            if (IsAttachmentsEditable)
            {
                if (AllowAddingAttachments) buttons.Add(addAttachmentButton());
                // Replace is offered only when several attachments are allowed. With a single
                // attachment, addNewAttachment already asks to replace the existing one.
                if (MultipleAttachmentsAllowed && AttachmentReplaceAllowed) buttons.Add(replaceAttachmentButton());
                // The remove button captures CurrentAttachment now, so a selection change while
                // the sheet is open does not change what is removed.
                if (AllowAttachmentRemoval && CurrentAttachment.CanDelete) buttons.Add(removeAttachmentButton(_tcs, CurrentAttachment));
            }
        }
        else
        {
            buttons.Add(addDocumentButton());
            buttons.Add(selectPhotoButton());
            buttons.Add(takePhotoButton());

            if (AllowReceiptSelection)
            {
                buttons.Add(selectReceiptButton());
            }
        }

        buttons.Add(cancelButton());

        await PageDialogService.DisplayActionSheetAsync(LocalizationHelper.Localize(LocalizationKey.SelectAction), buttons.ToArray());
    }

    /// <summary>
    /// -99 is a sentinel meaning "use SelectedIndex". Out-of-range indexes return default. For
    /// example, with three items, GetCurrentAttachment(5) returns null.
    /// </summary>
    public TAttachmentType GetCurrentAttachment(int index = -99)
    {
        return AttachmentsList.ElementAtOrDefault(index == -99 ? SelectedIndex : index);
    }

    /// <summary>
    /// A null argument yields the last index, for example 2 for three items. An item not in the
    /// list yields -1.
    /// </summary>
    public int GetCurrentIndex(TAttachmentType att)
    {
        if (att == null)
        {
            return AttachmentsList.Count - 1;
        }

        return AttachmentsList.IndexOf(att);
    }

    /// <summary>
    /// Behaves like SetAttachment but skips attachments whose Guid is empty. It is therefore meant
    /// for items that already have a server identity.
    /// </summary>
    public async Task SetAttachmentWithGuid(TAttachmentType attachment, bool generateThumbnail = true)
    {
        if (attachment == null || attachment.Guid == Guid.Empty) return;

        // Only a PDF gets a generated thumbnail, and only while ShouldGeneratePdfThumbnail is set.
        // An image uses its own file. Every other case keeps the existing ThumbnailPath, and a
        // null result becomes an empty string.
        attachment.ThumbnailPath = attachment.FileType switch
        {
            AttachmentFileType.Pdf when ShouldGeneratePdfThumbnail => await generatePdfThumbnail(attachment.LocalPath, attachment.Name),
            AttachmentFileType.Image => attachment.LocalPath,
            _ => attachment.ThumbnailPath
        } ?? "";
            
        // Removing the placeholder first keeps it from sitting beside real attachments. It also
        // keeps ValidateAttachments from treating the list as empty.
        if (AttachmentsList.Any(x => x.FileType == AttachmentFileType.NotAttachment))
        {
            AttachmentsList.RemoveAll(x => x.FileType == AttachmentFileType.NotAttachment);
        }

        if (InsertAtFront) AttachmentsList.Insert(0, attachment);
        else AttachmentsList.Add(attachment);
        // Selection moves to index 0 whether the item was inserted at the front or appended at the
        // end.
        CurrentAttachment = GetCurrentAttachment(0);
        SelectedIndex = 0;
        updateViewState();
    }

    public async Task SetAttachment(TAttachmentType attachment, bool generateThumbnail = true)
    {
        if (attachment == null) return;

        attachment.ThumbnailPath = attachment.FileType switch
        {
            AttachmentFileType.Pdf when ShouldGeneratePdfThumbnail => await generatePdfThumbnail(attachment.LocalPath, attachment.Name),
            AttachmentFileType.Image => attachment.LocalPath,
            _ => attachment.ThumbnailPath
        } ?? "";

        if (AttachmentsList.Any(x => x.FileType == AttachmentFileType.NotAttachment))
        {
            AttachmentsList.RemoveAll(x => x.FileType == AttachmentFileType.NotAttachment);
        }

        if (InsertAtFront) AttachmentsList.Insert(0, attachment);
        else AttachmentsList.Add(attachment);
        CurrentAttachment = GetCurrentAttachment(0);
        SelectedIndex = 0;
        updateViewState();
    }

    /// <summary>
    /// Refreshes the thumbnail of an attachment the caller has already changed and resets the
    /// selection to 0. It does not add to or replace anything in AttachmentsList.
    /// </summary>
    public async Task UpdateAttachment(TAttachmentType attachment, bool generateThumbnail = true)
    {
        if (attachment == null || attachment.Guid == Guid.Empty) return;

        attachment.ThumbnailPath = attachment.FileType switch
        {
            AttachmentFileType.Pdf when ShouldGeneratePdfThumbnail => await generatePdfThumbnail(attachment.LocalPath, attachment.Name),
            AttachmentFileType.Image => attachment.LocalPath,
            _ => attachment.ThumbnailPath
        } ?? "";

        CurrentAttachment = GetCurrentAttachment(0);
        SelectedIndex = 0;
        updateViewState();
    }
    
    /// <summary>
    /// Replaces the whole collection instead of editing it in place. Views bound to AttachmentsList
    /// therefore receive a property change for a new collection rather than item notifications.
    /// </summary>
    public async Task SetAttachmentsList(List<TAttachmentType> attachments, bool generateThumbnail = true)
    {
        // A null or empty input leaves the current list, placeholder included, untouched.
        if (attachments == null || attachments.Count == 0) return;
        
        if (AttachmentsList.Any(x => x.FileType == AttachmentFileType.NotAttachment))
        {
            AttachmentsList.RemoveAll(x => x.FileType == AttachmentFileType.NotAttachment);
        }
        
        var tempAttachments = new List<TAttachmentType>();

        foreach (var attachment in attachments)
        {
            if (attachment == null) return;
            
            attachment.ThumbnailPath = attachment.FileType switch
            {
                AttachmentFileType.Pdf when ShouldGeneratePdfThumbnail => await generatePdfThumbnail(attachment.LocalPath, attachment.Name),
                AttachmentFileType.Image => attachment.LocalPath,
                _ => attachment.ThumbnailPath
            } ?? "";
            
            tempAttachments.Add(attachment);
        }

        AttachmentsList = new ObservableCollection<TAttachmentType>(tempAttachments);
        SelectedIndex = 0;
        CurrentAttachment = GetCurrentAttachment(0);
        updateViewState();
    }

    /// <summary>
    /// Returns whether the list counts as valid, setting ValidationMessage and IsAttachmentsValid
    /// to false only on failure. It never sets IsAttachmentsValid back to true; updateViewState
    /// does that from the return value.
    /// </summary>
    public bool ValidateAttachments()
    {
        // An optional attachment that was never added is valid. For example, when not required, a
        // list holding only the placeholder returns true at once.
        if (!AttachmentRequired && AttachmentsList.Any(x => x.FileType == AttachmentFileType.NotAttachment))
            return true;

        // A required attachment fails when the list is empty or still holds the placeholder.
        if (AttachmentsList.Count == 0 || AttachmentsList.Any(x => x.FileType == AttachmentFileType.NotAttachment))
        {
            IsAttachmentsValid = false;
            ValidationMessage = "At least 1 attachment is required";
            return false;
        }

        var attachmentExists = false;
        // At least one entry must point to a local file or carry a server Guid. For example, two
        // entries with empty paths and empty Guids fail.
        foreach (var t in AttachmentsList)
            attachmentExists |= !string.IsNullOrEmpty(t.LocalPath) || t.Guid != Guid.Empty;

        if (!attachmentExists)
        {
            IsAttachmentsValid = false;
            ValidationMessage = "At least 1 attachment is required";
        }

        return attachmentExists;
    }

    /// <summary>
    /// Creates and inserts a new attachment for a file already saved at path. It completes _tcs
    /// with the given status and optionally uploads the file for OCR. Exceptions are logged and not
    /// rethrown.
    /// </summary>
    private async Task addNewAttachment(string path, string fileName, long fileSize, AttachmentStatusType status, bool replaceAttachment)
    {
        try
        {
            if (string.IsNullOrEmpty(path)) return;

            // In single-attachment mode with a real attachment present, the user must confirm the
            // replacement. Answering No leaves the list unchanged.
            if (!MultipleAttachmentsAllowed && AttachmentsList.Count >= 1 && !AttachmentsList.Any(x => x.FileType == AttachmentFileType.NotAttachment))
            {
                var input = await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Confirm),
                    LocalizationHelper.Localize(LocalizationKey.ReplaceCurrentAttachment),
                    LocalizationHelper.Localize(LocalizationKey.Yes), LocalizationHelper.Localize(LocalizationKey.No));
                if (!input) return;
                
                // Passing default makes removeAttachment drop the item at SelectedIndex.
                await removeAttachment(default);
            }
            
            if (replaceAttachment)
            {
                await removeAttachment(default);
            }

            // A new attachment starts with id 0 and an empty Guid. ViewAttachmentAction uses that
            // state to open the local file instead of downloading it. The display name is the file
            // name without its extension.
            TAttachmentType attachment = Attachment.CreateAttachment<TAttachmentType>(0, Guid.Empty, AttachmentType,
                Path.GetFileNameWithoutExtension(fileName), fileSize, path, "");

            if (attachment is AttachmentOcr ocr)
            {
                ocr.Reason = OcrStatusType.Pending.ToString();
            }
            
            // Marked Syncing before any upload. Without an OCR upload it stays in this state.
            attachment.SyncStatus = SyncStatusType.Syncing;

            if (string.IsNullOrEmpty(attachment.LocalPath))
            {
                attachment.SyncStatus = SyncStatusType.Failed;
                return;
            }
            
            attachment.ThumbnailPath = attachment.FileType switch
            {
                AttachmentFileType.Pdf when ShouldGeneratePdfThumbnail => await generatePdfThumbnail(attachment.LocalPath, attachment.Name),
                AttachmentFileType.Image => attachment.LocalPath,
                _ => attachment.ThumbnailPath
            };

            if (AttachmentsList.Any(x => x.FileType == AttachmentFileType.NotAttachment))
            {
                AttachmentsList.RemoveAll(x => x.FileType == AttachmentFileType.NotAttachment);
            }

            // The caller awaiting AddAttachmentMenuAction resumes here with the new attachment.
            // This happens even when AutoUpdateAttachmentList is off and the caller must insert it
            // itself, and before any OCR upload finishes. Later status changes still reach the
            // caller because they change this same object.
            _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(attachment, status));

            if (AutoUpdateAttachmentList)
            {
                // The new item is selected: index 0 when inserted at the front, otherwise the last
                // index, for example 3 after appending to three items.
                var index = 0;

                if (InsertAtFront)
                {
                    AttachmentsList.Insert(0, attachment);
                }
                else
                {
                    AttachmentsList.Add(attachment);
                    index = AttachmentsList.Count - 1;
                }

                SelectedIndex = index;
                CurrentAttachment = GetCurrentAttachment(index);

                updateViewState();
            }

            if (_uploadForOcr)
            {
                // The file is read back from its local path and sent with the OCR flag.
                var attachmentOcrOutcome = await AttachmentRepository.UploadAttachment(attachment, FileManager.ReadFileFromPath(attachment.LocalPath), _uploadForOcr);

                // The failure branch applies only to AttachmentOcr instances. It marks sync and
                // OCR status as failed and returns before OnAttachmentUpdated.
                if (attachment is AttachmentOcr attachmentOcr && attachmentOcrOutcome.HasFailed)
                {
                    attachment.SyncStatus = SyncStatusType.Failed;
                    attachmentOcr.DisplayStatus = OcrDisplayStatusType.Failure;
                    attachmentOcr.Status = OcrStatusType.Failure;
                    attachmentOcr.Reason = OcrDisplayStatusType.Failure.ToString();
                    
                    return;
                }
                
                attachment.SyncStatus = SyncStatusType.Successful;
            }

            await OnAttachmentUpdated(attachment);
        }
        catch (Exception e)
        {
            LogException(e, "FileManagerViewModelBase - addNewAttachment");
        }
    }

    /// <summary>
    /// This removes the attachment passed in when it is in the list, otherwise the item at
    /// SelectedIndex. The argument is also used for the removed callback when nothing is left to
    /// select. With index 0 the selection
    /// stays at 0, otherwise it moves back by one; for example, removing item 2 of 3 selects item
    /// 1.
    /// </summary>
    private async Task removeAttachment(TAttachmentType attachment)
    {
        // Points SelectedIndex at the argument when the argument is in the list, so the code below
        // removes that item. Otherwise the current selection is removed.
        if (attachment != null && AttachmentsList.Contains(attachment)) SelectedIndex = AttachmentsList.IndexOf(attachment);
        // A negative index, such as -1 after selecting an item not in the list, removes nothing
        // and calls no hook.
        if (SelectedIndex < 0) return;

        AttachmentsList.RemoveAt(SelectedIndex);

        var index = SelectedIndex > 0 ? SelectedIndex - 1 : 0;

        SelectedIndex = index;
        // CurrentAttachment is computed before the placeholder is added, so it is null when the
        // last real item was removed.
        CurrentAttachment = GetCurrentAttachment(index);

        if (AttachmentsList.Count == 0)
        {
            // Restores the placeholder so the list is never left empty.
            AttachmentsList.Add(new TAttachmentType { FileType = AttachmentFileType.NotAttachment });
        }

        if (CurrentAttachment != null)
        {
            await OnAttachmentRemoved(CurrentAttachment);
        }
        else
        {
            if (attachment != null)
            {
                await OnAttachmentRemoved(attachment);
            }
        }

        updateViewState();
    }

    /// <summary>
    /// Recomputes validity and list visibility after any change to the list. ValidationMessage is
    /// set on every call, so the view relies on IsAttachmentsValid to decide whether the message
    /// applies.
    /// </summary>
    private void updateViewState()
    {
        if (AttachmentsList.Count > 0)
        {
            IsAttachmentsValid = ValidateAttachments();
            ValidationMessage = "At least 1 attachment is required";
            ShowAttachmentList = true;
        }
        else
        {
            ShowAttachmentList = false;
        }
    }

    private IActionSheetButton viewAttachmentButton(TaskCompletionSource<AttachmentActionResult<TAttachmentType>> tcs)
    {
        // CurrentAttachment is read when the button is tapped, not when the sheet is built.
        return ActionSheetButton.CreateButton(LocalizationHelper.Localize(LocalizationKey.ViewAttachment), async () =>
        {
            await ViewAttachmentAction(CurrentAttachment, tcs);
        });
    }

    private IActionSheetButton removeAttachmentButton(TaskCompletionSource<AttachmentActionResult<TAttachmentType>> tcs, TAttachmentType attachment)
    {
        return ActionSheetButton.CreateButton(LocalizationHelper.Localize(LocalizationKey.RemoveAttachment), async () =>
        {
            ChangeContentStatus(LoadingStatus.Loading);
            
            await removeAttachment(attachment);
            
            tcs.SetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.RemoveAttachment));
            ChangeContentStatus(LoadingStatus.ShowContent);
        });
    }

    private IActionSheetButton replaceAttachmentButton()
    {
        // Opens a second action sheet in replace mode. AddAttachmentMenuAction creates a new _tcs,
        // so the picker result completes that task rather than the one from
        // fullAttachmentMenuAction.
        return ActionSheetButton.CreateButton(LocalizationHelper.Localize(LocalizationKey.ReplaceAttachment), async () => { await AddAttachmentMenuAction(true); });
    }
    
    private IActionSheetButton addAttachmentButton()
    {
        // Opens the add-only sheet. This also swaps in a new _tcs, as the replace button does.
        return ActionSheetButton.CreateButton(LocalizationHelper.Localize(LocalizationKey.AddAttachment), async () => { await AddAttachmentMenuAction(); });
    }

    private IActionSheetButton addDocumentButton(bool replaceAttachment = false)
    {
        return ActionSheetButton.CreateButton(LocalizationHelper.Localize(LocalizationKey.SelectDocument), async () =>
        {
            // On Android reporting version string "13", the read-media-images permission is
            // requested when not granted, and the flow continues whatever the user answers. Every
            // other platform and version must pass the storage permission check.
            if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.VersionString == "13")
            {
                var readMediaImagePermission = DependencyService.Get<IReadMediaImagesPermission>();
                var status = await readMediaImagePermission.CheckStatusAsync();

                if (status != PermissionStatus.Granted)
                {
                    await readMediaImagePermission.RequestAsync();
                }
            }
            else
            {
                var storagePermission = await CheckStoragePermissions();
                if (!storagePermission)
                {
                    _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.PermissionFailure));
                    return;
                }
            }
            
            var file = await FilePicker.PickAsync(new PickOptions()
            {
                PickerTitle = "Please select a document"
            });
            
            if (file == null)
            {
                _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.Cancelled));
                return;
            }

            // The picked file is copied into app storage via SaveFileToDevice. The attachment then
            // points to that copy, not to the picker's original location.
            var stream = await file.OpenReadAsync();

            try
            {
                // The saved copy keeps the picked file's base name and extension taken from
                // FullPath. The attachment name comes from FileName instead.
                string path = await FileManager.SaveFileToDevice(stream, Path.GetFileNameWithoutExtension(file.FullPath), Path.GetExtension(file.FullPath));

                await addNewAttachment(path, file.FileName, stream.Length, AttachmentStatusType.AddDocument, replaceAttachment);
            }
            finally
            {
                // Disposed in finally so the stream is released even when saving or adding throws.
                if (stream != null) await stream.DisposeAsync();
            }
        });
    }

    private IActionSheetButton selectPhotoButton(bool replaceAttachment = false)
    {
        return ActionSheetButton.CreateButton(LocalizationHelper.Localize(LocalizationKey.SelectAPhoto), async () =>
        {
            if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.VersionString == "13")
            {
                var readMediaImagePermission = DependencyService.Get<IReadMediaImagesPermission>();
                var status = await readMediaImagePermission.CheckStatusAsync();

                if (status != PermissionStatus.Granted)
                {
                    await readMediaImagePermission.RequestAsync();
                }
            }
            else
            {
                // Outside the Android 13 branch, both the photo and storage permissions must be
                // granted. A refusal of either completes the menu as PermissionFailure.
                var photoPermission = await CheckDevicePermission(new Permissions.Photos(), LocalizationKey.PhotoPermissionRequired);
                if (!photoPermission)
                {
                    _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.PermissionFailure));
                    return;
                }

                var storagePermission = await CheckStoragePermissions();
                if (!storagePermission)
                {
                    _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.PermissionFailure));
                    return;
                }
            }

            // The picker title embeds the current local time.
            var file = await MediaPicker.PickPhotoAsync(new MediaPickerOptions()
            {
                Title = $"ValdaDor_{DateTime.Now:yyyy-MM-dd hh:mm:ss:zz}"
            });

            if (file == null)
            {
                _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.Cancelled));
                return;
            }

            var stream = await file.OpenReadAsync();

            try
            {
                string path = await FileManager.SaveFileToDevice(stream, Path.GetFileNameWithoutExtension(file.FileName), Path.GetExtension(file.FileName));

                await addNewAttachment(path, file.FileName, stream.Length, AttachmentStatusType.SelectPhoto, replaceAttachment);
            }
            finally
            {
                if (stream != null) await stream.DisposeAsync();
            }
        });
    }

    private IActionSheetButton takePhotoButton(bool replaceAttachment = false)
    {
        return ActionSheetButton.CreateButton(LocalizationHelper.Localize(LocalizationKey.TakeAPhoto), async () =>
        {
            // Camera permission is required on every platform. On Android, read-media-images is
            // also requested but is not enforced.
            var cameraPermission = await CheckDevicePermission(new Permissions.Camera(), LocalizationKey.CameraPermissionRequired);
            if (!cameraPermission)
            {
                _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.PermissionFailure));
                return;
            }
            
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                var readMediaImagePermission = DependencyService.Get<IReadMediaImagesPermission>();
                var status = await readMediaImagePermission.CheckStatusAsync();

                if (status != PermissionStatus.Granted)
                {
                    await readMediaImagePermission.RequestAsync();
                }
            }

            // Checked through MediaPicker, while the capture itself goes through the CrossMedia
            // plugin.
            if (!MediaPicker.IsCaptureSupported)
            {
                await PageDialogService.DisplayAlertAsync(LocalizationHelper.Localize(LocalizationKey.Error),
                    LocalizationHelper.Localize(LocalizationKey.CameraIsNotSupported), LocalizationHelper.Localize(LocalizationKey.System_Ok));

                _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.CameraUnsupported));
                return;
            }

            IMedia media = CrossMedia.Current;

            // The capture is kept out of the photo album, stored at medium size with quality 50,
            // and rotated according to its metadata.
            var options = new StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                Name = $"ValdaDor_{DateTime.Now:yyyy-MM-dd hh:mm:ss:zz}",
                SaveMetaData = true,
                PhotoSize = PhotoSize.Medium,
                CompressionQuality = 50,
                RotateImage = true
            };

            var file = await media.TakePhotoAsync(options);

            if (file == null)
            {
                _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.Cancelled));
                return;
            }

            // This stream already has the rotation applied. Its length becomes the attachment's
            // file size.
            var stream = file.GetStreamWithImageRotatedForExternalStorage();

            try
            {
                string path = await FileManager.SaveFileToDevice(stream, Path.GetFileNameWithoutExtension(file.Path), Path.GetExtension(file.Path));
                // A camera capture reports SelectPhoto, the same status as a gallery pick.
                await addNewAttachment(path, Path.GetFileName(file.Path), stream.Length, AttachmentStatusType.SelectPhoto, replaceAttachment);
            }
            finally
            {
                if (stream != null) await stream.DisposeAsync();
            }
        });
    }

    /// <summary>
    /// Navigates to the receipts list in select mode and passes it a separate completion source.
    /// This handler resumes only once whatever receives ReceiptNavigationDetails completes that
    /// task.
    /// </summary>
    private IActionSheetButton selectReceiptButton()
    {
        return ActionSheetButton.CreateButton(LocalizationHelper.Localize(LocalizationKey.SelectAReceipt), async () =>
        {
            var tcs = new TaskCompletionSource<ReceiptAttachment>();

            LoggingManager.Current.AddActionBreadcrumb("My Receipts List");

            var navigationParameters = new NavigationParameters();
            navigationParameters.Add("ReceiptNavigation", new ReceiptNavigationDetails
            {
                FromReceiptFlow = false,
                IsSelectReceiptFlow = true,
                Receipt = null,
                IsSelected = true,
                SelectReceiptTask = tcs
            });

            await NavigationHandler.NavigateToPageAsync(NavigationService, "MyReceiptsListPage", navigationParameters);

            var receipt = await tcs.Task;

            // A chosen receipt completes the menu task as SelectReceipt. A null receipt completes
            // it as Cancelled.
            if (receipt == null)
            {
                _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.Cancelled));
            }
            else
            {
                // If TAttachmentType is not compatible with ReceiptAttachment, the as cast yields
                // null. The result then carries no attachment but still has status SelectReceipt.
                _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(receipt as TAttachmentType, AttachmentStatusType.SelectReceipt));
            }
        });
    }
    
    /// <summary>
    /// The only handler that needs no permissions; it completes the session as Cancelled.
    /// </summary>
    private IActionSheetButton cancelButton()
    {
        return ActionSheetButton.CreateCancelButton(LocalizationHelper.Localize(LocalizationKey.Cancel), () =>
        {
            _tcs?.TrySetResult(new AttachmentActionResult<TAttachmentType>(AttachmentStatusType.Cancelled));
        });
    }
    
    /// <summary>
    /// Renders the first page (index 0) of the PDF at path to a JPEG saved as fileName plus
    /// "-thumbnail". For example, "Invoice" becomes "Invoice-thumbnail.jpg". A missing file or any
    /// exception gives an empty string, which the callers store as ThumbnailPath.
    /// </summary>
    private async Task<string> generatePdfThumbnail(string path, string fileName)
    {
        var pdfViewer = new SfPdfViewer();

        try
        {
            if (!FileManager.CheckIfFileExists(path))
            {
                return string.Empty;
            }

            FileStream stream = FileManager.ReadFileFromPath(path);

            // Rewinds the stream so the viewer reads the document from its first byte.
            stream.Position = 0;
            pdfViewer.LoadDocument(stream);

            var image = await pdfViewer.ExportAsImageAsync(0);

            string thumbPath = await FileManager.SaveFileToDevice(image, fileName + "-thumbnail", ".jpg");

            return thumbPath;
        }
        catch (Exception e)
        {
            LogException(e, "Pdf Generated Thumbnail");
            return string.Empty;
        }
        finally
        {
            // The viewer is created per call and disposed on every path, including early returns
            // and exceptions.
            pdfViewer.Dispose();
        }
    }
}
