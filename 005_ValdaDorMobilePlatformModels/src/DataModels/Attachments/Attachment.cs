/*
 * Models a file attached to a record as a bindable object and derives its display and type data
 * from a file name, path, size and type id. The constructors and CreateAttachment compute the same
 * derived values: MIME type and extension from the path, a title-cased clean name, the file type
 * and a formatted size. SetAttachmentDetails recomputes them through the setters so that bindings
 * are notified. Setting SyncStatus keeps four boolean flags in step, and setting LocalPath or
 * ThumbnailPath updates IsLoading depending on FileType. AttachmentActionResult pairs an
 * attachment with a status.
 */
using System;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Enums.Sync;
using ValdaDor.Mobile.Platform.Models.Helpers;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Attachments
{
    public class Attachment : Prism.Mvvm.BindableBase
    {
        /// <summary>
        /// Assigns fields directly, so no notifications fire. SyncStatus starts as RequiresSync,
        /// but the four sync flags all stay false until SyncStatus is set through its property.
        /// </summary>
        public Attachment()
        {
            _cleanName = "";
            _extension = "";
            _fileSize = "";
            _fileType = Enums.AttachmentFileType.NotAttachment;
            _guid = Guid.NewGuid();
            _id = -1;
            _localPath = "";
            _mimeType = "";
            _isLoading = false;
            _name = "";
            _size = 0;
            _thumbnailPath = "";
            _type = AttachmentType.Unknown;
            _typeId = 0;
            _isFailed = false;
            _isRequiringSync = false;
            _isSuccess = false;
            _isSyncing = false;
            _syncStatus = SyncStatusType.RequiresSync;
            _canDelete = true;
        }

        /// <summary>
        /// Missing input is tolerated: a null size becomes 0, a null name becomes empty, and a null
        /// path is read as empty for the MIME type, extension and file type, while the path field
        /// itself keeps the null. Fields are set directly, so IsLoading stays false and CanDelete
        /// keeps the bool default false.
        /// </summary>
        public Attachment(int id, Guid guid, short? typeId, string fileName, long? fileSize, string localPath, string thumbnailPath)
        {
            long size = fileSize ?? 0;
            _name = fileName?.Trim() ?? "";
            _guid = guid;
            _id = id;
            _mimeType = MimeTypeMap.GetMimeType(System.IO.Path.GetExtension(localPath ?? ""));
            _extension = System.IO.Path.GetExtension(localPath ?? "");
            _typeId = typeId ?? 0;
            _type = TypeId.ToEnum<AttachmentType>();
            _localPath = localPath;
            _thumbnailPath = thumbnailPath;

            // Name must already be assigned here. Underscores become spaces before title-casing,
            // so "hotel_invoice" becomes "Hotel Invoice".
            _cleanName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Name.Replace("_", " ")).Trim();
            _fileType = AttachmentFileTypeHelper.GetFileType(localPath ?? "");
            _thumbnailPath = thumbnailPath;
            _size = size;
            _fileSize = FileSizeHelper.FormatSize(size);
        }

        /// <summary>
        /// Same derivation as the overload above, but takes the type as an enum: its short value
        /// becomes TypeId, and Type is converted back from that number.
        /// </summary>
        public Attachment(int id, Guid guid, AttachmentType type, string fileName, long? fileSize, string localPath, string thumbnailPath)
        {
            long size = fileSize ?? 0;
            _name = fileName?.Trim() ?? "";
            _guid = guid;
            _id = id;
            _mimeType = MimeTypeMap.GetMimeType(System.IO.Path.GetExtension(localPath ?? ""));
            _extension = System.IO.Path.GetExtension(localPath ?? "");
            _typeId = (short)type;
            _type = TypeId.ToEnum<AttachmentType>();
            _localPath = localPath;
            _thumbnailPath = thumbnailPath;

            _cleanName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Name.Replace("_", " ")).Trim();
            _fileType = AttachmentFileTypeHelper.GetFileType(localPath ?? "");
            _thumbnailPath = thumbnailPath;
            _size = size;
            _fileSize = FileSizeHelper.FormatSize(size);
        }
        #region Fields

        private string _cleanName;
        private string _extension;
        private string _fileSize;
        private AttachmentFileType _fileType;
        private Guid _guid;
        private int _id;
        private string _localPath;
        private string _mimeType;
        private bool _isLoading;
        private string _name;
        private long _size;
        private string _thumbnailPath;
        private AttachmentType _type;
        private short _typeId;
        private bool _isFailed;
        private bool _isRequiringSync;
        private bool _isSuccess;
        private bool _isSyncing;
        private SyncStatusType _syncStatus;
        private bool _canDelete;
        #endregion

        public int Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public Guid Guid
        {
            get { return _guid; }
            set { SetProperty(ref _guid, value); }
        }

        public short TypeId
        {
            get { return _typeId; }
            set { SetProperty(ref _typeId, value); }
        }

        public AttachmentType Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string CleanName
        {
            get => _cleanName;
            set => SetProperty(ref _cleanName, value);
        }

        public string Extension
        {
            get => _extension;
            set => SetProperty(ref _extension, value);
        }

        public string MimeType
        {
            get => _mimeType;
            set => SetProperty(ref _mimeType, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public string LocalPath
        {
            get { return _localPath; }
            set
            {
                // For Document files a non-empty path sets IsLoading true and an empty one sets it
                // false; for any other file type IsLoading is left as it is. FileType is read as
                // it stands when this runs, so the result depends on whether FileType was assigned
                // before the path.
                IsLoading = FileType != AttachmentFileType.Document ? IsLoading : !string.IsNullOrEmpty(value);
                // SetProperty returns false when the value is unchanged. This branch then stores
                // it again and raises PropertyChanged anyway, so setting the same path still
                // notifies bindings.
                if (!SetProperty(ref _localPath, value))
                {
                    _localPath = value;
                    RaisePropertyChanged(nameof(LocalPath));
                }
            }
        }

        public string ThumbnailPath
        {
            get { return _thumbnailPath; }
            set
            {
                // Mirrors the LocalPath rule: for every type other than Document, a non-empty
                // thumbnail path sets IsLoading true and an empty one sets it false, while
                // Documents keep their current value.
                IsLoading = FileType == AttachmentFileType.Document ? IsLoading : !string.IsNullOrEmpty(value);
                SetProperty(ref _thumbnailPath, value);
            }
        }

        public AttachmentFileType FileType
        {
            get { return _fileType; }
            set { SetProperty(ref _fileType, value); }
        }

        public long Size
        {
            get { return _size; }
            set { SetProperty(ref _size, value); }
        }

        public string FileSize
        {
            get { return _fileSize; }
            set { SetProperty(ref _fileSize, value); }
        }

        public SyncStatusType SyncStatus
        {
            get { return _syncStatus; }
            set
            {
                SetProperty(ref _syncStatus, value);
                // Runs even when SetProperty found the value unchanged, so the flags are
                // re-derived on every assignment.
                setSyncStatus();
            }
        }

        /// <summary>
        /// The four sync flags have private setters and change only through setSyncStatus.
        /// </summary>
        public bool IsSuccess
        {
            get => _isSuccess;
            private set => SetProperty(ref _isSuccess, value);
        }

        public bool IsSyncing
        {
            get => _isSyncing;
            private set => SetProperty(ref _isSyncing, value);
        }

        public bool IsRequiringSync
        {
            get => _isRequiringSync;
            private set => SetProperty(ref _isRequiringSync, value);
        }

        public bool IsFailed
        {
            get => _isFailed;
            private set => SetProperty(ref _isFailed, value);
        }

        public bool CanDelete
        {
            get => _canDelete;
            set => SetProperty(ref _canDelete, value);
        }

        /// <summary>
        /// Maps the status to exactly one true flag: Successful to IsSuccess, Syncing to IsSyncing,
        /// RequiresSync to IsRequiringSync and Failed to IsFailed. Any other value falls to the
        /// default case and is treated as successful.
        /// </summary>
        private void setSyncStatus()
        {
            switch (_syncStatus)
            {
                case SyncStatusType.Successful:
                    IsSuccess = true;
                    IsFailed = false;
                    IsSyncing = false;
                    IsRequiringSync = false;
                    break;
                case SyncStatusType.Syncing:
                    IsSuccess = false;
                    IsFailed = false;
                    IsSyncing = true;
                    IsRequiringSync = false;
                    break;
                case SyncStatusType.RequiresSync:
                    IsSuccess = false;
                    IsFailed = false;
                    IsSyncing = false;
                    IsRequiringSync = true;
                    break;
                case SyncStatusType.Failed:
                    IsSuccess = false;
                    IsFailed = true;
                    IsSyncing = false;
                    IsRequiringSync = false;
                    break;
                default:
                    IsSuccess = true;
                    IsFailed = false;
                    IsSyncing = false;
                    IsRequiringSync = false;
                    break;
            }
        }

        /// <summary>
        /// Copies identity, paths and size from another attachment through the setters, so each
        /// changed value raises PropertyChanged, and re-derives MIME type, extension, type, clean
        /// name, file type and formatted size. The source and its Name must be non-null because
        /// Name is trimmed. LocalPath is assigned before FileType, so the LocalPath IsLoading rule
        /// sees this object's previous FileType, while ThumbnailPath, set afterwards, sees the new
        /// one.
        /// </summary>
        public void SetAttachmentDetails(Attachment attachment)
        {
            Name = attachment.Name.Trim();
            Guid = attachment.Guid;
            Id = attachment.Id;
            MimeType = MimeTypeMap.GetMimeType(System.IO.Path.GetExtension(attachment.LocalPath) ?? "");
            Extension = System.IO.Path.GetExtension(attachment.LocalPath) ?? "";
            TypeId = attachment.TypeId;
            Type = TypeId.ToEnum<AttachmentType>();
            LocalPath = attachment.LocalPath;
            CleanName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Name.Replace("_", " ")).Trim();
            FileType = AttachmentFileTypeHelper.GetFileType(attachment.LocalPath ?? "");
            ThumbnailPath = attachment.ThumbnailPath;
            Size = attachment.Size;
            FileSize = FileSizeHelper.FormatSize(attachment.Size);
        }

        /// <summary>
        /// Builds a new instance of the requested subtype through its parameterless constructor, so
        /// subtype defaults apply, then fills it through the setters with the same derivations as
        /// the constructors. It has no null guards, so fileName must be non-null. LocalPath is set
        /// while FileType still holds the value from the parameterless constructor, which is
        /// NotAttachment for the base class, so in that case only the later ThumbnailPath
        /// assignment can change IsLoading.
        /// </summary>
        public static TAttachmentType CreateAttachment<TAttachmentType>(int id, Guid guid, AttachmentType type,string fileName, long fileSize, string localPath, string thumbnailPath) where TAttachmentType : Attachment, new()
        {
            var attachment = new TAttachmentType();

            attachment.Name = fileName.Trim();
            attachment.Guid = guid;
            attachment.Id = id;
            attachment.MimeType = MimeTypeMap.GetMimeType(System.IO.Path.GetExtension(localPath));
            attachment.Extension = System.IO.Path.GetExtension(localPath);
            attachment.TypeId = (short)type;
            attachment.Type = ((short)type).ToEnum<AttachmentType>();
            attachment.LocalPath = localPath;
            attachment.CleanName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(fileName.Trim().Replace("_", " ")).Trim();
            attachment.FileType = AttachmentFileTypeHelper.GetFileType(localPath);
            attachment.ThumbnailPath = thumbnailPath;
            attachment.Size = fileSize;
            attachment.FileSize = FileSizeHelper.FormatSize(fileSize);

            return attachment;
        }

        /// <summary>
        /// Re-derives the computed values of the given object from its own Name, LocalPath, TypeId
        /// and Size by passing it to SetAttachmentDetails as its own source. It returns the same
        /// instance rather than a copy.
        /// </summary>
        public static TAttachmentType CreateAttachment<TAttachmentType>(TAttachmentType details) where TAttachmentType : Attachment, new()
        {
            details.SetAttachmentDetails(details);
            
            return details;
        }
    }

    /// <summary>
    /// Pairs an action's status with the attachment it produced; the status-only constructor leaves
    /// Attachment null.
    /// </summary>
    public class AttachmentActionResult<TAttachmentType> where TAttachmentType : Attachment, new()
    {
        public AttachmentActionResult(AttachmentStatusType status)
        {
            Status = status;
        }

        public AttachmentActionResult(TAttachmentType attachment, AttachmentStatusType status)
        {
            Attachment = attachment;
            Status = status;
        }

        public TAttachmentType Attachment { get; }

        public AttachmentStatusType Status { get; }
    }
}
