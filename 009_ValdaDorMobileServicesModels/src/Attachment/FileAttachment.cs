/*
 * Base attachment: the raw file content as a byte array, plus its MIME type.
 */
namespace ValdaDor.Mobile.Services.Models.Attachment
{
    public class FileAttachment
    {
		public byte[] FileBytes { get; set; }
        public string MimeType { get; set; }
	}
}
