/*
 * Declares the attachment REST calls: one uploads an open file stream under an attachment type,
 * optionally asking for OCR, and two fetch attachment data by its Guid.
 */
using System.IO;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Attachment;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls that upload attachments and download attachment files.
    /// </summary>
    public interface IAttachmentServiceClient
    {
        Task<FileAttachmentOcrDetail> UploadAttachment(System.Guid sessionUid, int attachmentTypeId, FileStream file, bool isOcrRequired = false);
        Task<FileAttachmentDetail> DownloadFile(System.Guid guid);
        Task<FileAttachmentDetail> DownloadAttachmentDetails(System.Guid guid);
    }
}
