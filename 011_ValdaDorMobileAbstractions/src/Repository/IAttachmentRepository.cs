/*
 * Contract for attachments: download one to the device by Guid, id and AttachmentType, or upload
 * one from a FileStream with an OCR flag.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Downloads attachments to the device and uploads new ones.
    /// </summary>
    public interface IAttachmentRepository
    {
        /// <summary>
        /// getCached defaults to true here, unlike the getCached defaults in IApprovalRepository
        /// and IExpenseRepository.
        /// </summary>
        Task<Result<Attachment>> DownloadAndSaveAttachmentLocally(Guid guid, int id, AttachmentType typeId, bool getCached = true);
        Task<Result<Attachment>> UploadAttachment(Attachment attachment, FileStream stream, bool isOcrRequired);
    }
}
