namespace ValdaDor.Mobile.Platform.Models.Helpers
{
    /// <summary>
    /// MIME type lookup by file extension, handed on to the MediaTypeMap package.
    /// </summary>
    public static class MimeTypeMap
    {
        /// <summary>
        /// The MIME type for an extension such as ".pdf", or "application/octet-stream" when the
        /// extension is empty or unknown.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            return global::MimeTypes.MimeTypeMap.GetMimeType(extension ?? "");
        }
    }
}
