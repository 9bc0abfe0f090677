/*
 * Adds identifiers, a file name, an extension and an optional type id to the raw bytes and MIME
 * type.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Attachment
{
    public class FileAttachmentDetail : FileAttachment
    {
		public Guid Guid { get; set; }
		public int Id { get; set; }
		public string FileName { get; set; }
		public string FileExt { get; set; }
		public short? TypeId { get; set; }

	}
}
