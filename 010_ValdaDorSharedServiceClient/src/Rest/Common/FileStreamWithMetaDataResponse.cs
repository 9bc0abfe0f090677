/*
 * Stream response plus the file name, extension and MIME type read from Content-Disposition.
 */
namespace ValdaDor.Shared.ServiceClient.Rest.Common
{
    public class FileStreamWithMetaDataResponse : StreamDataResponse
    {
        public bool IsSuccess { get; set; }
        public string FileName { get; set; }
        public string FileExt { get; set; }
        public string MimeType { get; set; }
    }
}
