/*
 * Converts attachment service responses into Result<Attachment> values. The content mapping builds
 * a new Attachment from the response combined with the guid, type and local path the caller
 * supplies. The insert mapping writes the server-assigned Guid and Id onto the Attachment the
 * caller passes in, adds the OCR fields when it is an OCR attachment, and returns that same
 * object. Each success method has a failure twin that returns a failed result with no data,
 * carrying the given failure type, exception and message.
 */
using System;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Services.Models.Attachment;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public class AttachmentMapper : Base.BaseMapper
    {
        public static Result<Attachment> AttachmentContentResponseModelToSuccess(FileAttachmentDetail response, Guid guid, int id, AttachmentType typeId, string localFilePath)
        {
            // A null response gives a failed result with a fixed message and no failure type.
            if (response is null)
            {
                return new Result<Attachment>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: "Response was empty"
                );
            }

            // Id and file name come from the response; guid, type and local path come from the
            // arguments. File size is the byte array's LongLength, or null when FileBytes is null,
            // and the thumbnail path always starts null.
            var output = new Attachment(
                id: response.Id,
                guid: guid,
                type: typeId,
                fileName: response.FileName,
                fileSize: response.FileBytes?.LongLength,
                localPath: localFilePath,
                thumbnailPath: null
            );

            return new Result<Attachment>(
                isSuccess: true,
                hasCachedData: true,
                data: output,
                userMessage: "Successfully mapped attachment"
            );
        }

        /// <summary>
        /// Failure twin of the content mapping; data is always null.
        /// </summary>
        public static Result<Attachment> AttachmentContentResponseModelToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<Attachment>(
                isSuccess: false,
                hasCachedData: false,
                data: null,
                userMessage: userMessage,
                failureType: failureType,
                exception: exception
            );
        }

        public static Result<Attachment> AttachmentInsertResponseToSuccess(FileAttachmentOcrDetail response, Attachment attachment)
        {
            if (response is null)
            {
                return new Result<Attachment>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: "Response was empty"
                );
            }

            // The caller's attachment is changed in place, so the returned data is that same
            // instance, not a copy.
            attachment.Guid = response.Guid;
            attachment.Id = response.Id;

            // Only an AttachmentOcr receives the OCR fields; a plain Attachment has only its Guid
            // and Id changed.
            if (attachment is AttachmentOcr attachmentOcr)
            {
                // Both numeric status ids go through the ToEnum extension into their OCR enum
                // types.
                attachmentOcr.Status = response.StatusId.ToEnum<OcrStatusType>();
                attachmentOcr.Reason = response.Reason ?? "";
                attachmentOcr.DisplayStatus = response.OcrDisplayStatusId.ToEnum<OcrDisplayStatusType>();
                // When OcrValues is null, IsDuplicate is false, InvoiceNo and SupplierName are
                // empty, and Amount is 0.
                attachmentOcr.IsDuplicate = response.OcrValues?.IsDuplicate ?? false;
                attachmentOcr.InvoiceNo = response.OcrValues?.InvoiceNo ?? "";
                attachmentOcr.SupplierName = response.OcrValues?.SupplierName ?? "";
                attachmentOcr.Amount = response.OcrValues?.Amount ?? 0;
            }

            return new Result<Attachment>(
                isSuccess: true,
                hasCachedData: true,
                data: attachment,
                userMessage: "Successfully mapped attachment"
            );
        }

        /// <summary>
        /// Failure twin of the insert mapping, with no data.
        /// </summary>
        public static Result<Attachment> AttachmentInsertResponseToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<Attachment>(
                isSuccess: false,
                hasCachedData: false,
                data: null,
                userMessage: userMessage,
                failureType: failureType,
                exception: exception
            );
        }
    }
}
