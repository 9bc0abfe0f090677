using System;
using System.IO;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.Helpers
{
    /// <summary>
    /// Tells from a file's extension whether an attachment is an image, a PDF or a document.
    /// </summary>
    public static class AttachmentFileTypeHelper
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".heic", ".heif", ".webp", ".tif", ".tiff" };

        private static readonly string[] DocumentExtensions = { ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".txt", ".rtf", ".csv", ".odt", ".ods" };

        /// <summary>
        /// File type from a path or file name, judged by its extension.
        /// </summary>
        public static AttachmentFileType GetFileType(string path)
        {
            return GetFileTypeFromExtension(Path.GetExtension(path ?? ""));
        }

        /// <summary>
        /// File type from an extension, with or without the leading dot and in any case. An
        /// unknown or empty extension is NotAttachment.
        /// </summary>
        public static AttachmentFileType GetFileTypeFromExtension(string extension)
        {
            if (string.IsNullOrWhiteSpace(extension))
                return AttachmentFileType.NotAttachment;

            var normalised = extension.Trim().ToLowerInvariant();
            if (!normalised.StartsWith(".", StringComparison.Ordinal))
                normalised = "." + normalised;

            if (ImageExtensions.Contains(normalised))
                return AttachmentFileType.Image;

            if (normalised == ".pdf")
                return AttachmentFileType.Pdf;

            if (DocumentExtensions.Contains(normalised))
                return AttachmentFileType.Document;

            return AttachmentFileType.NotAttachment;
        }
    }
}
