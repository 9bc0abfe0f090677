/*
 * Fetches attachment content from the attachment service, writes it to a device file, and keeps
 * the resulting Attachment record in the local cache under its GUID. It also uploads new
 * attachments and caches the record the service returns. Download is cache-first: a cached record
 * whose file still exists is returned without a service call. The same cache is the fallback when
 * the device is offline or the service times out. Service, file and cache errors become failed
 * Results with localized messages, so callers branch on the Result instead of catching exceptions.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Shared.ServiceClient.Exceptions;

namespace ValdaDor.Mobile.Repository.Repository.Attachments
{
    /// <summary>
    /// The base class supplies cache access, online checks, server status, the current user and
    /// exception logging. This class adds the service client and the file manager.
    /// </summary>
    public class AttachmentRepository : RepositoryBase, IAttachmentRepository
    {
        private readonly IAttachmentServiceClient _attachmentServiceClient;
        private readonly IFileManager _fileManager;

        public AttachmentRepository(ICacheManager cacheManager,
                                    IAttachmentServiceClient attachmentServiceClient,
                                    IFileManager fileManager)
            : base(cacheManager)
        {
            _attachmentServiceClient = attachmentServiceClient;
            _fileManager = fileManager;
        }

        /// <summary>
        /// getCached controls only the first cache lookup. With false, the service is always called
        /// while online, but the timeout and offline paths still return a cached copy. id and
        /// typeId are passed only to the mapper, which fills the returned record.
        /// </summary>
        public async Task<Result<Attachment>> DownloadAndSaveAttachmentLocally(Guid guid, int id, AttachmentType typeId, bool getCached = true)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    // The cache key is the GUID string, the same key the insert below and the
                    // upload path write to, so an entry stored by either is found here.
                    if (getCached)
                    {
                        var cached = await CacheManager.GetStoredObject<Attachment>(CacheStorageType.Local,
                            CacheStorageKeyType.DownloadedAttachmentGuidKey, guid.ToString());

                        // A cached record counts only if its LocalPath is set and that file is
                        // still on disk. If the file was deleted, the record is ignored, the
                        // content is downloaded again and the entry is overwritten.
                        var exists = cached?.LocalPath != null && _fileManager.CheckIfFileExists(cached.LocalPath);
                        if (cached != null && exists)
                            return new Result<Attachment>(true, true, cached, "Successfully returned cached attachment", FailureType.Default, null);
                    }

                    var serviceResponse = await _attachmentServiceClient.DownloadAttachmentDetails(guid);

                    // A null response or null FileBytes fails without touching the disk. An empty
                    // but non-null byte array goes on to be saved.
                    if (serviceResponse?.FileBytes == null)
                    {
                        return AttachmentMapper.AttachmentContentResponseModelToFailure(
                            FailureType.CustomMessageException,
                            null,
                            LocalizationHelper.Localize(LocalizationKey.DocumentsUnableToDownload));
                    }

                    // The file is named after the GUID, so a redownload replaces the earlier file.
                    // A null extension becomes an empty string.
                    var localFilePath = await _fileManager.SaveFileToDevice(serviceResponse.FileBytes, guid.ToString(), serviceResponse.FileExt ?? "");
                    // A null or empty path means no file was saved, so control falls through to
                    // the failure below.
                    if (!string.IsNullOrEmpty(localFilePath))
                    {
                        var result = AttachmentMapper.AttachmentContentResponseModelToSuccess(serviceResponse, guid, id, typeId, localFilePath);

                        // When the mapper returns no record, the result is returned as is and
                        // nothing is cached. This path therefore caches only records for a file it
                        // has just saved.
                        if (result.Data == null)
                        {
                            return result;
                        }

                        await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.DownloadedAttachmentGuidKey,
                            CacheStoreExpiryTimeType.Default, result.Data, guid.ToString());

                        return result;
                    }

                    return AttachmentMapper.AttachmentContentResponseModelToFailure(
                        FailureType.CustomMessageException,
                        null,
                        LocalizationHelper.Localize(LocalizationKey.DocumentsUnableToDownload));

                }
                catch (OAuthException exception)
                {
                    // Authorization failures are returned without being logged, unlike the service
                    // errors below.
                    return AttachmentMapper.AttachmentContentResponseModelToFailure(
                        FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    // Catch clauses are tried from top to bottom, and the first matching type
                    // handles the exception. Each one logs the exception and then maps it to its
                    // own FailureType and localized message.
                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentContentResponseModelToFailure(
                        FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentContentResponseModelToFailure(
                        FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentContentResponseModelToFailure(
                        FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    // A server offline exception is reported as FailureType.ServiceClientException
                    // and carries the exception's own message rather than a localized one.
                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentContentResponseModelToFailure(
                        FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    // On a timeout the cache is checked even when getCached was false, so an
                    // earlier copy is returned instead of an error. The timeout is logged only
                    // when no usable copy exists.
                    var timeoutCached = await CacheManager.GetStoredObject<Attachment>(CacheStorageType.Local,
                        CacheStorageKeyType.DownloadedAttachmentGuidKey, guid.ToString());

                    var exists = timeoutCached?.LocalPath != null && _fileManager.CheckIfFileExists(timeoutCached.LocalPath);
                    if (timeoutCached != null && exists)
                        return new Result<Attachment>(true, true, timeoutCached, "Successfully returned cached attachment", FailureType.Default, null);


                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentContentResponseModelToFailure(
                        FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    // Any other exception ends as the generic unable-to-download failure.
                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentContentResponseModelToFailure(
                        FailureType.CustomMessageException, exception, LocalizationHelper.Localize(LocalizationKey.DocumentsUnableToDownload));
                }
            }

            // Offline path: the same cache-and-file check as above, again regardless of getCached.
            var offlineCached = await CacheManager.GetStoredObject<Attachment>(CacheStorageType.Local,
                CacheStorageKeyType.DownloadedAttachmentGuidKey, guid.ToString());

            var offlineExists = offlineCached?.LocalPath != null && _fileManager.CheckIfFileExists(offlineCached.LocalPath);
            if (offlineCached != null && offlineExists)
                return new Result<Attachment>(true, true, offlineCached, "Successfully returned cached attachment", FailureType.Default, null);

            // Offline with no usable cached file yields a connection-required failure.
            return AttachmentMapper.AttachmentContentResponseModelToFailure(
                FailureType.CustomMessageException,
                null,
                LocalizationHelper.Localize(LocalizationKey.ConnectionIsRequired));
        }

        /// <summary>
        /// Works only while online, with no cache fallback. The stream is passed to the service
        /// client and is not disposed here, so the caller keeps ownership.
        /// </summary>
        public async Task<Result<Attachment>> UploadAttachment(Attachment attachment, FileStream stream,bool isOcrRequired)
        {
            if (IsDeviceOnline())
            {

                try
                {

                    // Server status is checked before the user lookup and the upload. When it
                    // reports offline, the server's own message is returned and no request is
                    // sent. Because this runs inside the try, an error here also becomes a failed
                    // Result.
                    ServerStatusConfig serverStatus = FetchServerConfig();

                    if (!serverStatus.IsOnline)
                        return AttachmentMapper.AttachmentInsertResponseToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    // The current user's session UID is sent with the upload.
                    var currentUser = await GetCurrentLoggedInUser(true);

                    var serviceResponse = await _attachmentServiceClient.UploadAttachment(currentUser.SessionUid,
                        attachment.TypeId, stream,isOcrRequired);

                    var result = AttachmentMapper.AttachmentInsertResponseToSuccess(serviceResponse, attachment);

                    if (result.Data == null)
                    {
                        return result;
                    }

                    // The returned record is cached under its own Guid, the key
                    // DownloadAndSaveAttachmentLocally reads. That method reuses the entry only if
                    // its LocalPath names an existing file.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.DownloadedAttachmentGuidKey,
                        CacheStoreExpiryTimeType.Default, result.Data, result.Data.Guid.ToString());

                    return result;
                }
                catch (OAuthException exception)
                {
                    return AttachmentMapper.AttachmentInsertResponseToFailure(
                        FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentInsertResponseToFailure(
                        FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentInsertResponseToFailure(
                        FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentInsertResponseToFailure(
                        FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentInsertResponseToFailure(
                        FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentContentResponseModelToFailure(
                        FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);
                    return AttachmentMapper.AttachmentContentResponseModelToFailure(
                        FailureType.CustomMessageException, exception, LocalizationHelper.Localize(LocalizationKey.DocumentsUnableToDownload));
                }
            }

            // Uploads made while offline fail at once with a connection-required message.
            return AttachmentMapper.AttachmentInsertResponseToFailure(
                FailureType.CustomMessageException,
                null,
                LocalizationHelper.Localize(LocalizationKey.ConnectionIsRequired));
        }
    }
}
