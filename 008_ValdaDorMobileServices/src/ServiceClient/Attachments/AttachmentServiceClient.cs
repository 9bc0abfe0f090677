/*
 * Talks to the ValdaDor domain's attachment endpoints: it uploads a file as a multipart form,
 * downloads a file's bytes with its name, extension and MIME type, and reads an attachment's
 * details as JSON. Each method builds its own ClientServiceOptions and RestServiceClient for one
 * call and disposes the client afterwards. Any failure goes through CreateRequiredException before
 * it is rethrown. Only the upload sends the session uid, as a Travel-UID header. The downloads
 * address the attachment by its guid in the route.
 */
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Settings;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Common;
using ValdaDor.Shared.ServiceClient.Rest.Options;
using Newtonsoft.Json;

namespace ValdaDor.Mobile.Services.ServiceClient.Attachments
{
    public class AttachmentServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, IAttachmentServiceClient
    {
        public AttachmentServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {

        }
        /// <summary>
        /// Sends the type id and OCR flag as text fields and the stream under the form field
        /// "file", then deserializes the reply into a FileAttachmentOcrDetail. The flag comes from
        /// bool.ToString, so the server receives "True" or "False".
        /// </summary>
        public async Task<FileAttachmentOcrDetail> UploadAttachment(System.Guid sessionUid, int attachmentTypeId, FileStream file, bool isOcrRequired = false)
        {
            try
            {
                var clientOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new[] { new Header("Travel-UID", sessionUid.ToString()) } }
                };
                // The handler and logging switch come from RestServiceFactory, as they do in every
                // method of these clients.
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var stringContent = new Dictionary<string, string> {
                        {"attachmentTypeId", attachmentTypeId.ToString()},
                        {"isOcrRequired", isOcrRequired.ToString()}
                    };
                    var streamContent = new Dictionary<string, FileStream> { { "file", file } };
                    var payload = new RestServiceClient.MultiPartFormContentPayload(stringContent, streamContent);

                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.AttachmentAdd(),
                        RestServiceClient.RequestMethod.Post,
                        payload);


                    var tripData = JsonConvert.DeserializeObject<FileAttachmentOcrDetail>(rawResult);                 
                    return tripData;
                }
            }
            catch (System.Exception e)
            {
                // Any failure, a JSON deserialization error included, is passed to
                // CreateRequiredException, and what that returns is thrown.
                throw CreateRequiredException(e);
            }
        }

        public async Task<FileAttachmentDetail> DownloadFile(System.Guid guid)
        {
            try
            {
                // The detail is created before the request so the method returns an empty detail,
                // not null, when the download doesn't succeed.
                var response = new FileAttachmentDetail();
                var clientOptions = new ClientServiceOptions { BaseUrl = ServiceConfiguration.ValdaDorDomain };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    // With retrieveFileMetaData set, the result can carry name, extension and MIME
                    // type alongside the content.
                    var rawResult = await restClient.StreamAsync(
                        CentralServiceConstants.AttachmentViewFile(guid),
                        RestServiceClient.RequestMethod.Get, retrieveFileMetaData: true);

                    // A result that failed or has another type falls through with every field of
                    // response left unset, and no exception is raised for it.
                    if (rawResult is FileStreamWithMetaDataResponse result && result.IsSuccess)
                    {
                        response.FileName = result.FileName;
                        response.FileExt = result.FileExt;
                        response.MimeType = result.MimeType;
                        // Copies the stream's content into FileBytes, so the returned detail
                        // carries the file as a byte array.
                        response.FileBytes = result.Stream.ToArray();
                    }
                    return response;
                }
            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Reads the same attachment guid through the JSON view route and deserializes the text
        /// into a FileAttachmentDetail instead of streaming bytes.
        /// </summary>
        public async Task<FileAttachmentDetail> DownloadAttachmentDetails(System.Guid guid)
        {
            try
            {
                var clientOptions = new ClientServiceOptions { BaseUrl = ServiceConfiguration.ValdaDorDomain };
                clientOptions.CustomClientHandler = RestServiceFactory.HttpHandler();
                clientOptions.EnableLogging = RestServiceFactory.EnableConsoleLogging;
                using (var restClient = new RestServiceClient(clientOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(
                        CentralServiceConstants.AttachmentViewJson(guid),
                        RestServiceClient.RequestMethod.Get);

                    var response = JsonConvert.DeserializeObject<FileAttachmentDetail>(rawResult);
                    return response;
                }
            }
            catch (System.Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
    }
}
