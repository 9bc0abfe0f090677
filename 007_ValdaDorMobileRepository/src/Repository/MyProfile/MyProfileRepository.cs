/*
 * Wraps the profile service client for the signed-in user so that callers get Result or
 * ResultPrimitive<int> values instead of exceptions. It covers the core profile, additional
 * details, company profile, cars, passports and visas, documents, loyalty cards, addresses and
 * signature. Each method checks that the device is online, then reads the server configuration to
 * see whether the server is marked online, and only then looks up the current user, whose
 * SessionUid goes into the service call. Read methods cache non-null results locally and fall back
 * to that cache when the device is offline, the server is marked offline or a call times out.
 * Write and delete methods have no cache fallback and fail at once when offline, and exceptions
 * inside each try block become failure results with a failure type and a localized message.
 */
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using System.Threading.Tasks;
using ValdaDor.Shared.ServiceClient.Exceptions;
using System.IO;
using ValdaDor.Mobile.Platform.Models.Helpers;
using System.Collections.Generic;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Platform.Models.Constants;
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;

namespace ValdaDor.Mobile.Repository.Repository.MyProfile
{
    /// <summary>
    /// Everything except the service client and attachment repository comes from RepositoryBase:
    /// IsDeviceOnline, FetchServerConfig, GetCurrentLoggedInUser, LogServiceClientException and the
    /// CacheManager property. Every cache access here uses CacheStorageType.Local, and every write
    /// uses CacheStoreExpiryTimeType.Default, so each data set lives under one CacheStorageKeyType
    /// key. A read and a save that share a key also share that entry: UserProfile,
    /// UserProfileAdditional and UserCompanyProfile are each overwritten by a successful fetch and
    /// by a successful save. Removing or renaming a key on one side breaks the offline fallback of
    /// the other.
    /// </summary>
    public class MyProfileRepository : RepositoryBase, IMyProfileRepository
    {
        /// <summary>
        /// Never called directly in this class. It is passed as an argument to the two asynchronous
        /// mappers, the passport-and-visa list mapper and the signature detail mapper, which await
        /// it while they build their result objects.
        /// </summary>
        private readonly IAttachmentRepository _attachmentRepository;
        /// <summary>
        /// Every network call in this class goes through this client, and each call takes the
        /// current user's SessionUid as its first argument. The client's exceptions are what the
        /// catch blocks below sort into failure types.
        /// </summary>
        private readonly IMyProfileServiceClient _myProfileServiceClient;
        /// <summary>
        /// The cache manager is passed straight to the base constructor, and this class reaches it
        /// only through the inherited CacheManager property. Neither dependency is null-checked. A
        /// null service client therefore shows up later as a NullReferenceException inside a try
        /// block, which the final catch turns into an Exception failure with a log entry.
        /// </summary>
        public MyProfileRepository(
            ICacheManager cacheManager,
            IMyProfileServiceClient myProfileServiceClient,
            IAttachmentRepository attachmentRepository) : base(cacheManager)
        {
            // Stored once and never reassigned, so all calls on one repository instance share the
            // same client and attachment repository.
            _myProfileServiceClient = myProfileServiceClient;
            _attachmentRepository = attachmentRepository;
        }
        
        /// <summary>
        /// Returns the core profile. With getCached false, a reachable server always gets a network
        /// call, and the cache is used only as a fallback. With getCached true, a cached profile is
        /// returned even when the server is reachable, and the network is used only when the cache
        /// is empty. A successful fetch with non-null data overwrites the UserProfile cache entry,
        /// so later cached reads see the newest server copy.
        /// </summary>
        public async Task<Result<UserProfile>> GetUserProfile(bool getCached = false)
        {
            // When the device reports no connectivity, the whole try block is skipped and control
            // goes straight to the cache read after it. No server configuration is read and no
            // user is looked up in that case.
            if (IsDeviceOnline())
            {
                try
                {
                    // FetchServerConfig is called synchronously, and its result supplies both the
                    // IsOnline flag and the Message used as the failure text. It sits inside the
                    // try, so if it throws, the final catch reports the error as a general
                    // Exception failure instead of letting it escape.
                    var serverOffline = FetchServerConfig();
                    // The cache is read in two cases: the caller asked for cached data, or the
                    // server is marked offline. For example, getCached false with IsOnline true
                    // skips this block and fetches. getCached true with IsOnline true reads the
                    // cache first. Any call with IsOnline false reads the cache whatever getCached
                    // is.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        var cached = await CacheManager.GetStoredObject<UserProfile>(CacheStorageType.Local, CacheStorageKeyType.UserProfile);
                        // A cache hit is returned directly as a Result built with two true flags
                        // and a fixed English message, not a localized one. The network is not
                        // touched.
                        if (cached != null) { return new Result<UserProfile>(true, true, cached, "Retrieved server offline cache"); }
                        // This second check separates the two reasons for entering the block. With
                        // getCached true, the server online and the cache empty, the condition is
                        // false and execution falls through to the network fetch. With the server
                        // offline and the cache empty, the method stops here with a
                        // ServerOfflineException failure carrying the configuration's message.
                        if (!serverOffline.IsOnline) { return MyProfileMapper.UserProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message); }
                    }
                    // The logged-in user is looked up only after the server check passes, so an
                    // offline server or a cache hit never triggers this lookup. Its SessionUid is
                    // the only user context the service call receives.
                    var currentUser = await GetCurrentLoggedInUser();
                    var serviceResponse = await _myProfileServiceClient.GetUserProfile(currentUser.SessionUid);
                    // The mapper turns the raw service model into a success Result. Its Data can
                    // still be null, which the next line checks before touching the cache.
                    var response = MyProfileMapper.UserProfileToSuccess(serviceResponse);
                    // A null Data is handed back as it is, and the cache is not written. This
                    // leaves any earlier profile in place for later offline or timeout fallbacks
                    // rather than replacing it with nothing.
                    if (response.Data == null) { return response; }
                    // The cache write happens before the return and is awaited. If it throws, the
                    // exception lands in the catch-all below, and the caller gets an Exception
                    // failure even though the fetch itself succeeded.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.UserProfile, CacheStoreExpiryTimeType.Default, response.Data);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    // The OAuth branch is the one failure path that skips
                    // LogServiceClientException. It maps straight to an
                    // OAuthAuthorizationException failure with the localized OAuth message. The
                    // same arrangement is repeated in every method of this class.
                    return MyProfileMapper.UserProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    // C# tries catch clauses in order and rejects a clause whose type derives from
                    // an earlier one. Any reordering must keep each more specific exception type
                    // above its base types. ClientException and ServerException failures are
                    // logged, then mapped to their own failure type with a localized message.
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    // Service client exceptions that reach this clause are logged and reported
                    // with the generic ServiceClientException failure type and its localized text.
                    return MyProfileMapper.UserProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    // A ServerOfflineException raised during the call is reported with the
                    // ServiceClientException failure type. Unlike the other branches, it passes
                    // the exception's own Message through instead of a localized string. This
                    // differs from the pre-call check above, which uses the ServerOfflineException
                    // failure type and the configuration's message.
                    return MyProfileMapper.UserProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // On a timeout the method first tries the cached profile and returns it as a
                    // success with a fixed message. In that case nothing is logged. The exception
                    // is logged and a timeout failure is returned only when the cache is empty. If
                    // the cache read itself throws here, the exception escapes the method, because
                    // sibling catch clauses do not catch exceptions thrown inside a catch block.
                    var timeoutCache = await CacheManager.GetStoredObject<UserProfile>(CacheStorageType.Local, CacheStorageKeyType.UserProfile);
                    if (timeoutCache != null) { return new Result<UserProfile>(true, true, timeoutCache, "Service call timed out, retrieved cached data"); }
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    // Catch-all for anything the earlier clauses did not match, including null
                    // dereferences and cache failures raised inside the try. The error is logged
                    // and reported as a generic Exception failure with the localized
                    // unexpected-error text.
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Reached only when the device is offline, because every path through the online
            // branch returns. This read sits outside any try block, so an exception from the cache
            // manager here goes to the caller rather than becoming a failure result.
            var offlineCache = await CacheManager.GetStoredObject<UserProfile>(CacheStorageType.Local, CacheStorageKeyType.UserProfile);
            if (offlineCache != null) { return new Result<UserProfile>(true, true, offlineCache, "Retrieved cached"); }

            // With the device offline and nothing cached, the caller gets an Offline failure with
            // the localized device-offline message and no exception object.
            return MyProfileMapper.UserProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Sends the edited core profile to the server and returns the mapped int result. The
        /// method has no cache fallback, so it fails whenever the device is offline or the server
        /// is marked offline. After a successful call, the UserProfile cache entry is replaced with
        /// the object that was sent.
        /// </summary>
        public async Task<ResultPrimitive<int>> SaveUserProfile(UserProfileContext profile)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    // When the server is marked offline, the save is refused before any user
                    // lookup or service call. The configuration's message is returned inside a
                    // ServerOfflineException failure, and nothing is queued for later.
                    if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    // Most context fields are wrappers whose Value is read directly. A null
                    // wrapper would throw NullReferenceException and end in the catch-all, and
                    // ApprovalLimit is the only one guarded with ?. before its Value. Each phone
                    // number is sent in two forms: the raw text, possibly null, in MobileNo or
                    // WorkNo, and the dial code and number split out by TelephoneHelpers from the
                    // text with null replaced by an empty string. Title and Gender send the inner
                    // Value of the selected option, or null when nothing is selected.
                    var userProfile = new Services.Models.User.UserProfile
                    {
                        UserId = profile.UserId,
                        Firstname = profile.FirstName.Value,
                        NickName = profile.Nickname.Value,
                        Surname = profile.LastName.Value,
                        Title = profile.Title.Value?.Value,
                        Gender = profile.Gender.Value?.Value,
                        DateOfBirth = profile.DateOfBirth.Value,
                        Email = profile.EmailAddress.Value,
                        EmailCc = profile.EmailAddressCc.Value,
                        IdNumber = profile.IdNumber.Value,
                        MobileCountryCode = profile.MobileCountry.Value?.DialingCode,
                        MobileDialCode = TelephoneHelpers.GetDialCode(profile.MobileNumber.Value ?? ""),
                        MobileTel = TelephoneHelpers.GetTelephoneNumber(profile.MobileNumber.Value ?? ""),
                        MobileNo = profile.MobileNumber.Value,
                        WorkCountryCode = profile.WorkCountry.Value?.DialingCode,
                        WorkDialCode = TelephoneHelpers.GetDialCode(profile.WorkNumber.Value ?? ""),
                        WorkTel = TelephoneHelpers.GetTelephoneNumber(profile.WorkNumber.Value ?? ""),
                        WorkNo = profile.WorkNumber.Value,
                        CountryName = profile.Country.Value?.Name,
                        CountryCode = profile.Country.Value?.Code,
                        ApprovalLimit = profile.ApprovalLimit?.Value,
                        EmployeeNumber = profile.EmployeeNumber.Value,
                        IsSaCitizen = profile.IsSaCitizen.Value,
                        IsActive = profile.IsActive,
                        PolicyGroupName = profile.PolicyGroupName,
                        PolicyGroupId = profile.PolicyGroupId,
                        IsVerified = profile.IsVerified.Value,
                        SendSms = profile.SendSms.Value,
                        Code = profile.Code
                    };
                    // The session identifier and the built service model are the only inputs to
                    // the save call. Any exception it raises skips the cache write below, so the
                    // cached profile is left unchanged on failure.
                    var serviceResponse = await _myProfileServiceClient.SaveUserProfile(currentUser.SessionUid, userProfile);
                    // BaseMapper wraps the int the service returned into a success
                    // ResultPrimitive. The method returns this value unchanged after the cache
                    // write.
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    // The cache receives the service-model object built above, not data re-read
                    // from the server, and it is written whatever int the server returned. This
                    // write shares the UserProfile key that GetUserProfile reads, so its fallbacks
                    // then return this saved data.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.UserProfile, CacheStoreExpiryTimeType.Default, userProfile);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // Unlike the read methods, a timeout on a save has no cache fallback. It is
                    // logged and reported as a ServiceTimeoutException failure, and the cache is
                    // untouched because the write below the service call never ran.
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            // Offline saves fail immediately with the localized device-offline message. Nothing is
            // stored locally for later sending.
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Fetches the additional profile details. Unlike GetUserProfile, this method has no
        /// getCached parameter, so with the server marked online it always calls the network. The
        /// UserProfileAdditional cache entry is read only when the server is marked offline, when
        /// the call times out, or when the device is offline. Non-null results overwrite that
        /// entry.
        /// </summary>
        public async Task<Result<UserProfileAdditional>> GetUserProfileAdditional()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                    {
                        // The cache is consulted here because the configuration marks the server
                        // offline. A hit is returned as success, and a miss falls to the
                        // ServerOfflineException failure on the next line.
                        var cached = await CacheManager.GetStoredObject<UserProfileAdditional>(CacheStorageType.Local, CacheStorageKeyType.UserProfileAdditional);
                        if (cached != null) { return new Result<UserProfileAdditional>(true, true, cached, "Retrieved cached UserProfileAdditional"); }
                        if (!serverOffline.IsOnline) { return MyProfileMapper.UserProfileAdditionalToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message); }
                    }
                    var currentUser = await GetCurrentLoggedInUser();
                    var serviceResponse = await _myProfileServiceClient.GetUserProfileAdditional(currentUser.SessionUid);
                    // The result comes from the synchronous mapper for additional details. A null
                    // Data is returned without caching, so an earlier cached copy survives for the
                    // fallbacks.
                    var response = MyProfileMapper.UserProfileAdditionalToSuccess(serviceResponse);
                    if (response.Data == null) { return response; }
                    // Writes the fresh details under the UserProfileAdditional key, the same entry
                    // that SaveUserProfileAdditional overwrites with the data it sent.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.UserProfileAdditional, CacheStoreExpiryTimeType.Default, response.Data);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return MyProfileMapper.UserProfileAdditionalToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserProfileAdditionalToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserProfileAdditionalToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserProfileAdditionalToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserProfileAdditionalToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // The timeout fallback reads the same UserProfileAdditional entry. It logs and
                    // reports a ServiceTimeoutException failure only when nothing is cached.
                    var timeoutCache = await CacheManager.GetStoredObject<UserProfileAdditional>(CacheStorageType.Local, CacheStorageKeyType.UserProfileAdditional);
                    if (timeoutCache != null) { return new Result<UserProfileAdditional>(true, true, timeoutCache, "Service call timed out, retrieved cached data"); }
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserProfileAdditionalToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserProfileAdditionalToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // The device-offline path reads the cache outside the try block, so a cache error here
            // reaches the caller as an exception.
            var offlineCache = await CacheManager.GetStoredObject<UserProfileAdditional>(CacheStorageType.Local, CacheStorageKeyType.UserProfileAdditional);
            if (offlineCache != null) { return new Result<UserProfileAdditional>(true, true, offlineCache, "Retrieved cached UserProfileAdditional"); }

            return MyProfileMapper.UserProfileAdditionalToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Saves the additional profile details, with the same online, server and exception
        /// handling as SaveUserProfile. After a successful call, it replaces the
        /// UserProfileAdditional cache entry with the service model it sent.
        /// </summary>
        public async Task<ResultPrimitive<int>> SaveUserProfileAdditional(UserProfileAdditionalContext profile)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    // A server marked offline stops the save before the user lookup, with a
                    // ServerOfflineException failure carrying the configuration's message.
                    if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    // The selected options are reduced to single values: the seating option's
                    // Value, the meal's Code and the departure airport's Code, each null when
                    // nothing is chosen. The friendly-hours start and end go through GetTime() on
                    // the selected value, or null when unset. TravelVip is copied as it is, while
                    // the other fields come from their wrappers' Value.
                    var userProfileAdditional = new Services.Models.User.UserProfileAdditional
                    {
                        UserId = profile.UserId,
                        TravelSeating = profile.TravelSeating.Value?.Value,
                        TravelMeal = profile.TravelMeal.Value?.Code,
                        EmergencyContactName = profile.EmergencyContactName.Value,
                        EmergencyContactNumber = profile.EmergencyContactNumber.Value,
                        EmergencyContactEmail = profile.EmergencyContactEmail.Value,
                        DoctorsName = profile.DoctorsName.Value,
                        DoctorsNumber = profile.DoctorsNumber.Value,
                        TravelVip = profile.TravelVip,
                        VipComments = profile.VipComments.Value,
                        GeneralTravelerComments = profile.GeneralTravelerComments.Value,
                        FriendlyHoursStart = profile.FriendlyHoursStart.Value?.GetTime(),
                        FriendlyHoursEnd = profile.FriendlyHoursEnd.Value?.GetTime(),
                        FriendlyHoursEmail = profile.FriendlyHoursEmail.Value,
                        FriendlyHoursSms = profile.FriendlyHoursSms.Value,
                        MedicalAidNumber = profile.MedicalAidNumber.Value,
                        MedicalAidName = profile.MedicalAidName.Value,
                        DepartureAirport = profile.DepartureAirport.Value?.Code
                    };
                    // Any exception from this call skips both the mapping and the cache write, so
                    // the cached additional details stay as they were.
                    var serviceResponse = await _myProfileServiceClient.SaveUserProfileAdditional(currentUser.SessionUid, userProfileAdditional);
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    // The object cached is the service model built above. A later offline
                    // GetUserProfileAdditional will therefore return what was sent, not a fresh
                    // server copy.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.UserProfileAdditional, CacheStoreExpiryTimeType.Default, userProfileAdditional);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // Timeouts on this save are logged and returned as failures. No cache fallback
                    // exists for writes.
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Fetches the company profile and follows the same getCached rules as GetUserProfile.
        /// getCached true returns a cached copy even when the server is online. A cache miss with
        /// the server online falls through to the network. Non-null results are written to the
        /// UserCompanyProfile key.
        /// </summary>
        public async Task<Result<UserProfileCompany>> GetUserCompanyProfile(bool getCached = false)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    // The block is entered when getCached is true or the server is marked offline.
                    // For example, getCached true with IsOnline true and an empty cache skips both
                    // returns inside the block and continues to the fetch.
                    if (getCached || !serverOffline.IsOnline)
                    {
                        var cached = await CacheManager.GetStoredObject<UserProfileCompany>(CacheStorageType.Local, CacheStorageKeyType.UserCompanyProfile);
                        if (cached != null) { return new Result<UserProfileCompany>(true, true, cached, "Retrieved server offline cache"); }
                        // Only a server marked offline turns a cache miss into a
                        // ServerOfflineException failure. A miss caused by getCached alone
                        // continues to the network call.
                        if (!serverOffline.IsOnline) { return MyProfileMapper.UserCompanyProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message); }
                    }
                    var currentUser = await GetCurrentLoggedInUser();
                    var serviceResponse = await _myProfileServiceClient.GetUserCompanyProfile(currentUser.SessionUid);
                    // The mapped company profile is cached only when its Data is non-null. A null
                    // Data goes back to the caller and leaves the earlier cache entry in place.
                    var response = MyProfileMapper.UserCompanyProfileToSuccess(serviceResponse);
                    if (response.Data == null) { return response; }
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.UserCompanyProfile, CacheStoreExpiryTimeType.Default, response.Data);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return MyProfileMapper.UserCompanyProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCompanyProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCompanyProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCompanyProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCompanyProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // A timeout falls back to the cached company profile when there is one, and
                    // logs nothing in that case. Otherwise it logs and returns a
                    // ServiceTimeoutException failure.
                    var timeoutCache = await CacheManager.GetStoredObject<UserProfileCompany>(CacheStorageType.Local, CacheStorageKeyType.UserCompanyProfile);
                    if (timeoutCache != null) { return new Result<UserProfileCompany>(true, true, timeoutCache, "Service call timed out, retrieved cached data"); }
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCompanyProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCompanyProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // When the device is offline, the cached company profile is returned if present. This
            // read is outside the try, so an exception from it propagates.
            var offlineCache = await CacheManager.GetStoredObject<UserProfileCompany>(CacheStorageType.Local, CacheStorageKeyType.UserCompanyProfile);
            if (offlineCache != null) { return new Result<UserProfileCompany>(true, true, offlineCache, "Retrieved cached"); }

            return MyProfileMapper.UserCompanyProfileToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Saves the company profile through the service. It then builds a second, platform-level
        /// UserProfileCompany from the same request and writes that to the UserCompanyProfile cache
        /// entry, so later cached reads reflect the save.
        /// </summary>
        public async Task<ResultPrimitive<int>> SaveUserCompanyProfile(UserCompanyProfileContext request)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    // When the server is marked offline, a ServerOfflineException failure is
                    // returned before any user lookup or network call.
                    if (!serverOffline.IsOnline) if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    // The delegation fields depend on DelegationOn.Value. When it is false,
                    // DelegateUserId is sent as 0 and both delegation dates as null, whatever was
                    // selected. When it is true, the selected delegate's Id is sent, or null if
                    // none is selected, along with the two dates. For example, DelegationOn false
                    // with delegate Id 42 selected sends 0 and no dates.
                    var serviceResponse = await _myProfileServiceClient.SaveUserCompanyProfile(currentUser.SessionUid, new Services.Models.User.UserProfileCompany 
                    {
                        UserCompanyId = request.UserCompanyId,
                        UserId = request.UserId,
                        CompanyId = request.CompanyId,
                        CompanyName = request.Company.Value,
                        IsActive = request.IsActive,
                        BUnitId = request.BusinessUnit.Value?.Id,
                        BUnitName = request.BusinessUnit.Value?.Name,
                        CostCenterId = request.CostCenter.Value?.Id,
                        CostCenterName = request.CostCenter.Value?.Name,
                        TravelType = request.TravelType,
                        JobTitle = request.JobTitle.Value,
                        EmployeeNumber = request.EmployeeNumber.Value,
                        BookerUserId = request.BookerUserId,
                        AlternateUserId = request.AlternateUserId,
                        DelegateUserId = request.DelegationOn.Value == false ? 0 : request.DelegateUserId.Value?.Id,
                        EmployeeGroupId = request.EmployeeGroupId,
                        DelegationEndDate = request.DelegationOn.Value ? request.DelegationEndDate.Value : null,
                        DelegationStartDate = request.DelegationOn.Value ? request.DelegationStartDate.Value : null,
                        DelegationOn = request.DelegationOn.Value
                    });
                    
                    // Mapping happens before the cache object is built. An exception from the
                    // service call therefore skips both, and the cache keeps its earlier company
                    // profile.
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    // This copy differs from the object sent in one way: each string field that
                    // could be null is replaced with an empty string. For example, a blank job
                    // title is sent as null but cached as "". The delegation rules are the same as
                    // in the service model, so the cache matches what the server was told.
                    var userProfile = new UserProfileCompany
                    {
                        UserCompanyId = request.UserCompanyId,
                        UserId = request.UserId,
                        CompanyId = request.CompanyId,
                        CompanyName = request.Company.Value ?? "",
                        IsActive = request.IsActive,
                        BUnitId = request.BusinessUnit.Value?.Id,
                        BUnitName = request.BusinessUnit.Value?.Name ?? "",
                        CostCenterId = request.CostCenter.Value?.Id,
                        CostCenterName = request.CostCenter.Value?.Name ?? "",
                        TravelType = request.TravelType ?? "",
                        JobTitle = request.JobTitle.Value ?? "",
                        EmployeeNumber = request.EmployeeNumber.Value ?? "",
                        BookerUserId = request.BookerUserId,
                        AlternateUserId = request.AlternateUserId,
                        DelegateUserId = request.DelegationOn.Value == false ? 0 : request.DelegateUserId.Value?.Id,
                        EmployeeGroupId = request.EmployeeGroupId,
                        DelegationEndDate = request.DelegationOn.Value ? request.DelegationEndDate.Value : null,
                        DelegationStartDate = request.DelegationOn.Value ? request.DelegationStartDate.Value : null,
                        DelegationOn = request.DelegationOn.Value
                    };
                    // Overwrites the UserCompanyProfile entry that GetUserCompanyProfile reads for
                    // its getCached, server-offline, timeout and device-offline paths.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.UserCompanyProfile, CacheStoreExpiryTimeType.Default, userProfile);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            // With the device offline, the save fails with the localized device-offline message,
            // and neither the server nor the cache is touched.
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Fetches the user's cars. With the server online, it always calls the network and caches
        /// a non-null list under UserCarList. That cached list is used when the server is marked
        /// offline, on a timeout, or with the device offline.
        /// </summary>
        public async Task<Result<List<UserCar>>> GetUserCars()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                    {
                        var cached = await CacheManager.GetStoredObject<List<UserCar>>(CacheStorageType.Local, CacheStorageKeyType.UserCarList);
                        if (cached != null) { return new Result<List<UserCar>>(true, true, cached, "Retrieved cached UserCar List"); }
                        if (!serverOffline.IsOnline) { return MyProfileMapper.UserCarListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message); }
                    }
                    var currentUser = await GetCurrentLoggedInUser();
                    var serviceResponse = await _myProfileServiceClient.GetUserCars(currentUser.SessionUid);
                    // The list mapper decides Data. A null list is returned without caching, while
                    // an empty but non-null list is cached like any other result.
                    var response = MyProfileMapper.UserCarListToSuccess(serviceResponse);
                    if (response.Data == null) { return response; }
                    // Replaces the whole cached list. Saves and deletes of single cars leave this
                    // entry alone, so it is refreshed by the next successful online fetch.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.UserCarList, CacheStoreExpiryTimeType.Default, response.Data);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return MyProfileMapper.UserCarListToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCarListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCarListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCarListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCarListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // The timeout fallback returns the last cached car list as a success when one
                    // exists. Only when there is none is the timeout logged and reported as a
                    // failure.
                    var timeoutCache = await CacheManager.GetStoredObject<List<UserCar>>(CacheStorageType.Local, CacheStorageKeyType.UserCarList);
                    if (timeoutCache != null) { return new Result<List<UserCar>>(true, true, timeoutCache, "Service call timed out, retrieved cached data"); }
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCarListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserCarListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // The device-offline path returns the cached car list or an Offline failure. An
            // exception from this cache read is not caught.
            var offlineCache = await CacheManager.GetStoredObject<List<UserCar>>(CacheStorageType.Local, CacheStorageKeyType.UserCarList);
            if (offlineCache != null) { return new Result<List<UserCar>>(true, true, offlineCache, "Retrieved cached UserCar List"); }

            return MyProfileMapper.UserCarListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Sends one car to the service; the Id is passed straight through from the request, and
        /// the service decides what it means. The UserCarList cache is not updated, so cached reads
        /// still show the old list until the next successful GetUserCars from the network.
        /// </summary>
        public async Task<ResultPrimitive<int>> SaveUserCar(UserCarContext request)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline) if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    // Only the registration number, colour, make and model are sent besides the
                    // Id. Each comes from its wrapper's Value, so a null wrapper ends in the
                    // catch-all as an Exception failure.
                    var serviceResponse = await _myProfileServiceClient.SaveUserCar(currentUser.SessionUid, new Services.Models.User.UserCar
                    {
                        Id = request.Id,
                        RegistrationNo = request.RegistrationNumber.Value,
                        Colour = request.Colour.Value,
                        Make = request.Make.Value,
                        Model = request.Model.Value
                    });
                    // The int from the service is wrapped as success without being inspected here.
                    // Callers must read it from the returned ResultPrimitive.
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Deletes a car by id through the service, with the same offline and exception handling as
        /// the other writes. The cached car list is not changed.
        /// </summary>
        public async Task<ResultPrimitive<int>> DeleteUserCar(int carId)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline) if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    // The id is passed through without a range or zero check, so the service alone
                    // decides what a given id refers to.
                    var serviceResponse = await _myProfileServiceClient.DeleteUserCar(currentUser.SessionUid, carId);
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Calls the same GetUserDocuments service endpoint as GetUserDocuments, but maps the
        /// response with the asynchronous passport-and-visa mapper, which is given the attachment
        /// repository. It neither reads nor writes the cache. It has no timeout or offline
        /// fallback, so every failure path returns a failure result.
        /// </summary>
        public async Task<Result<List<UserDocument>>> SyncUserPassportsAndVisas()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    // A server marked offline produces a ServerOfflineException failure through
                    // the document list mapper, since this method returns a document list result.
                    if (!serverOffline.IsOnline) if (!serverOffline.IsOnline) return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    var serviceResponse = await _myProfileServiceClient.GetUserDocuments(currentUser.SessionUid);
                    // The mapper is awaited because it may work with the attachment repository.
                    // Any exception it raises is handled by the same catch clauses as a service
                    // error.
                    var response = await MyProfileMapper.UserVisaAndPassportListToSuccess(serviceResponse, _attachmentRepository);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // Timeouts here are logged and reported with no cached list to fall back on,
                    // unlike GetUserDocuments.
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            // Offline devices get an Offline failure at once, and no cached documents are offered.
            return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Fetches the user's documents with the synchronous document list mapper and caches
        /// non-null results under UserDocumentList. The cache is used when the server is marked
        /// offline, on a timeout, or with the device offline. Saves and deletes of single documents
        /// leave this entry as it is.
        /// </summary>
        public async Task<Result<List<UserDocument>>> GetUserDocuments()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                    {
                        var cached = await CacheManager.GetStoredObject<List<UserDocument>>(CacheStorageType.Local, CacheStorageKeyType.UserDocumentList);
                        if (cached != null) { return new Result<List<UserDocument>>(true, true, cached, "Retrieved cached UserDocument List"); }
                        if (!serverOffline.IsOnline) { return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message); }
                    }
                    var currentUser = await GetCurrentLoggedInUser();
                    var serviceResponse = await _myProfileServiceClient.GetUserDocuments(currentUser.SessionUid);
                    // This is the same service response that SyncUserPassportsAndVisas uses,
                    // mapped by a different mapper without the attachment repository.
                    var response = MyProfileMapper.UserDocumentListToSuccess(serviceResponse);
                    if (response.Data == null) { return response; }
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.UserDocumentList, CacheStoreExpiryTimeType.Default, response.Data);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // On a timeout, the cached document list is returned as a success if present.
                    // Otherwise the timeout is logged and returned as a failure.
                    var timeoutCache = await CacheManager.GetStoredObject<List<UserDocument>>(CacheStorageType.Local, CacheStorageKeyType.UserDocumentList);
                    if (timeoutCache != null) { return new Result<List<UserDocument>>(true, true, timeoutCache, "Service call timed out, retrieved cached data"); }
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // The device-offline path returns the cached list with a fixed message, or an Offline
            // failure when the cache is empty.
            var offlineCache = await CacheManager.GetStoredObject<List<UserDocument>>(CacheStorageType.Local, CacheStorageKeyType.UserDocumentList);
            if (offlineCache != null) { return new Result<List<UserDocument>>(true, true, offlineCache, "Retrieved cached UserProfileAdditional"); }

            return MyProfileMapper.UserDocumentListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Uploads one document's details together with the given file stream. The stream is passed
        /// through to the service client and is neither opened nor disposed here, so the caller
        /// keeps ownership. The UserDocumentList cache is not updated.
        /// </summary>
        public async Task<ResultPrimitive<int>> SaveUserDocument(UserDocumentContext request, FileStream stream)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    // A server marked offline stops the upload before the user lookup and before
                    // the stream is handed to the service.
                    if (!serverOffline.IsOnline) if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    // The country is sent both as its Name and its Code, and the attachment is
                    // sent as its Guid, each null when nothing is selected. Type is copied as it
                    // is, and the other fields come from their wrappers' Value.
                    var serviceResponse = await _myProfileServiceClient.SaveUserDocument(currentUser.SessionUid, new Services.Models.User.UserDocument
                    {
                        Id = request.Id,
                        Country = request.Country.Value?.Name,
                        CountryCode = request.Country.Value?.Code,
                        Description = request.Description.Value,
                        IsDefault = request.IsDefault.Value,
                        Expiry = request.ExpiryDate.Value,
                        Attachment = request.Attachment.Value?.Guid,
                        Number = request.Number.Value,
                        Type = request.Type,
                        DateAdministered = request.DateAdministered.Value,
                        MultiEntryVisa = request.IsMultiEntryVisa.Value
                    }, stream);
                    // The returned int is wrapped as success. A thrown exception skips this line
                    // and becomes a failure in the catch clauses below.
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Deletes a document by id. The cached document list is left unchanged until the next
        /// successful online fetch.
        /// </summary>
        public async Task<ResultPrimitive<int>> DeleteUserDocument(int documentId)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline) if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    // The document id goes to the service as it is, together with the session
                    // identifier.
                    var serviceResponse = await _myProfileServiceClient.DeleteUserDocument(currentUser.SessionUid, documentId);
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Fetches the user's loyalty entries and caches non-null lists under UserLoyaltyList. The
        /// server-offline, timeout and device-offline fallbacks all read that key.
        /// </summary>
        public async Task<Result<List<UserLoyalty>>> GetUserLoyalties()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                    {
                        var cached = await CacheManager.GetStoredObject<List<UserLoyalty>>(CacheStorageType.Local, CacheStorageKeyType.UserLoyaltyList);
                        if (cached != null) { return new Result<List<UserLoyalty>>(true, true, cached, "Retrieved cached UserDocument List"); }
                        if (!serverOffline.IsOnline) { return MyProfileMapper.UserLoyaltyListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message); }
                    }
                    var currentUser = await GetCurrentLoggedInUser();
                    var serviceResponse = await _myProfileServiceClient.GetUserLoyalties(currentUser.SessionUid);
                    // A null mapped list is returned without touching the cache, so an earlier
                    // list stays available for the fallbacks.
                    var response = MyProfileMapper.UserLoyaltyListToSuccess(serviceResponse);
                    if (response.Data == null) { return response; }
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.UserLoyaltyList, CacheStoreExpiryTimeType.Default, response.Data);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return MyProfileMapper.UserLoyaltyListToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserLoyaltyListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserLoyaltyListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserLoyaltyListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserLoyaltyListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // The timeout fallback returns the cached loyalty list if present. Otherwise
                    // it logs and returns a ServiceTimeoutException failure.
                    var timeoutCache = await CacheManager.GetStoredObject<List<UserLoyalty>>(CacheStorageType.Local, CacheStorageKeyType.UserLoyaltyList);
                    if (timeoutCache != null) { return new Result<List<UserLoyalty>>(true, true, timeoutCache, "Service call timed out, retrieved cached data"); }
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserLoyaltyListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserLoyaltyListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // The device-offline path reads the same UserLoyaltyList key outside the try block.
            var offlineCache = await CacheManager.GetStoredObject<List<UserLoyalty>>(CacheStorageType.Local, CacheStorageKeyType.UserLoyaltyList);
            if (offlineCache != null) { return new Result<List<UserLoyalty>>(true, true, offlineCache, "Retrieved cached UserProfileAdditional"); }

            return MyProfileMapper.UserLoyaltyListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Uploads one loyalty entry with its file stream, which the caller still owns afterwards.
        /// The cached loyalty list is not updated.
        /// </summary>
        public async Task<ResultPrimitive<int>> SaveUserLoyalty(UserLoyaltyContext request, FileStream stream)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline) if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    // Type and SectorName are both taken from the loyalty type's Type. When no
                    // loyalty type is selected, the string fields are null while SectorTypeId and
                    // VendorId become -1, so the service always receives an int for those two. The
                    // attachment is sent as its Guid, or null.
                    var serviceResponse = await _myProfileServiceClient.SaveUserLoyalty(currentUser.SessionUid, new Services.Models.User.UserLoyalty 
                    {
                        Id = request.Id,
                        AttachmentGuid = request.Attachment.Value?.Guid,
                        Number = request.Number.Value,
                        Type = request.LoyaltyType.Value?.Type,
                        SectorName = request.LoyaltyType.Value?.Type,
                        SectorTypeId = request.LoyaltyType.Value?.SectorTypeId ?? -1,
                        VendorCode = request.LoyaltyType.Value?.VendorCode,
                        VendorId = request.LoyaltyType.Value?.VendorId ?? -1,
                        VendorName = request.LoyaltyType.Value?.VendorName
                    }, stream);
                    // The service's int is returned inside a success result without further
                    // checks.
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
        
        /// <summary>
        /// Deletes a loyalty entry by id through the service, with the same offline and exception
        /// handling as the other deletes. The cached loyalty list is not touched.
        /// </summary>
        public async Task<ResultPrimitive<int>> DeleteUserLoyalty(int loyaltyId)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline) if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    var serviceResponse = await _myProfileServiceClient.DeleteUserLoyalty(currentUser.SessionUid, loyaltyId);
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Fetches the user's addresses and caches non-null lists under UserAddressList. The
        /// server-offline, timeout and device-offline fallbacks all read that entry.
        /// </summary>
        public async Task<Result<List<UserAddress>>> GetUserAddresses()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                    {
                        var cached = await CacheManager.GetStoredObject<List<UserAddress>>(CacheStorageType.Local, CacheStorageKeyType.UserAddressList);
                        if (cached != null) { return new Result<List<UserAddress>>(true, true, cached, "Retrieved cached"); }
                        if (!serverOffline.IsOnline) { return MyProfileMapper.UserAddressListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message); }
                    }
                    var currentUser = await GetCurrentLoggedInUser();
                    var serviceResponse = await _myProfileServiceClient.GetUserAddresses(currentUser.SessionUid);
                    // The address list mapper decides Data. A null result is returned as it is and
                    // not cached.
                    var response = MyProfileMapper.UserAddressListToSuccess(serviceResponse);
                    if (response.Data == null) { return response; }
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.UserAddressList, CacheStoreExpiryTimeType.Default, response.Data);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return MyProfileMapper.UserAddressListToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserAddressListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserAddressListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserAddressListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserAddressListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // On a timeout, a cached address list is returned as a success without
                    // logging. Only when the cache is empty is the timeout logged and a failure
                    // returned.
                    var timeoutCache = await CacheManager.GetStoredObject<List<UserAddress>>(CacheStorageType.Local, CacheStorageKeyType.UserAddressList);
                    if (timeoutCache != null) { return new Result<List<UserAddress>>(true, true, timeoutCache, "Service call timed out, retrieved cached data"); }
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserAddressListToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserAddressListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // With the device offline, the cached addresses are returned if present, and this read
            // is not guarded by a try.
            var offlineCache = await CacheManager.GetStoredObject<List<UserAddress>>(CacheStorageType.Local, CacheStorageKeyType.UserAddressList);
            if (offlineCache != null) { return new Result<List<UserAddress>>(true, true, offlineCache, "Retrieved cached"); }

            return MyProfileMapper.UserAddressListToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Sends one address to the service. The UserAddressList cache is not updated, so offline
        /// reads keep showing the earlier list until the next successful online fetch.
        /// </summary>
        public async Task<ResultPrimitive<int>> SaveUserAddress(UserAddressContext request)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline) if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    // Address3 is always sent as null. CompanyId is cleared only when
                    // LinkToCompany's Value is false, and otherwise the request's CompanyId is
                    // sent. ProvinceId falls back to -1 when no province is chosen, while Province
                    // and Type fall back to null. Latitude and Longitude are copied as they are.
                    var serviceResponse = await _myProfileServiceClient.SaveUserAddress(currentUser.SessionUid, new Services.Models.User.UserAddress
                    {
                        Id = request.Id,
                        Address1 = request.Address1.Value,
                        Address2 = request.Address2.Value,
                        Address3 = null,
                        CountryCode = request.Country.Value?.Code,
                        City = request.City.Value,
                        CompanyId = request.LinkToCompany.Value == false ? null : request.CompanyId,
                        IsDefault = request.IsDefault.Value,
                        Latitude = request.Latitude,
                        Longitude = request.Longitude,
                        PostalCode = request.PostalCode.Value,
                        Province = request.Province.Value?.Province,
                        ProvinceId = request.Province.Value?.Id ?? -1,
                        Suburb = request.Suburb.Value,
                        TypeDesc = request.TypeDescription.Value,
                        Type = request.Type.Value?.Value
                    });
                    // The service's int is wrapped as success. Any exception from the call becomes
                    // a failure in the catch clauses that follow.
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Deletes an address by id. The cached address list is not changed.
        /// </summary>
        public async Task<ResultPrimitive<int>> DeleteUserAddress(int addressId)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline) if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    var serviceResponse = await _myProfileServiceClient.DeleteUserAddress(currentUser.SessionUid, addressId);
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }


        /// <summary>
        /// Fetches the user's signature and maps it with the asynchronous signature mapper, which
        /// receives the attachment repository. Non-null results are cached under UserSignature.
        /// That entry serves the server-offline, timeout and device-offline paths.
        /// </summary>
        public async Task<Result<UserSignature>> GetUserSignature()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline) 
                    {
                        // With the server marked offline, the cached signature is returned if
                        // present. Otherwise the next line returns a ServerOfflineException
                        // failure.
                        UserSignature cached = await CacheManager.GetStoredObject<UserSignature>(CacheStorageType.Local, CacheStorageKeyType.UserSignature);
                        if (cached != null) { return new Result<UserSignature>(true, true, cached, "Retrieved server offline cache"); }
                        if (!serverOffline.IsOnline) { return MyProfileMapper.UserSignatureDetailToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message); }

                    }
                    var currentUser = await GetCurrentLoggedInUser();
                    Services.Models.User.UserSignatureDetail serviceResponse = await _myProfileServiceClient.GetUserSignature(currentUser.SessionUid);
                    // The mapper is awaited, and any exception it raises, including from its use
                    // of the attachment repository, is handled by the catch clauses below. A null
                    // Data is returned without caching.
                    var response = await MyProfileMapper.UserSignatureDetailToSuccess(serviceResponse, _attachmentRepository);
                    if (response.Data == null) { return response;}

                    // Stores the mapped signature so that later offline or timed-out calls can
                    // return it. SaveUserSignature does not write this key, so only this fetch
                    // refreshes it.
                    await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.UserSignature, CacheStoreExpiryTimeType.Default, response.Data);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return MyProfileMapper.UserSignatureDetailToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserSignatureDetailToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserSignatureDetailToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserSignatureDetailToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserSignatureDetailToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    // A timeout returns the cached signature as a success when there is one.
                    // Otherwise the timeout is logged and returned as a ServiceTimeoutException
                    // failure.
                    var timeoutCache = await CacheManager.GetStoredObject<UserSignature>(CacheStorageType.Local, CacheStorageKeyType.UserSignature);
                    if (timeoutCache != null) { return new Result<UserSignature>(true, true, timeoutCache, "Service call timed out, retrieved cached data"); }
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserSignatureDetailToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return MyProfileMapper.UserSignatureDetailToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // The device-offline path returns the cached signature with a fixed message, or an
            // Offline failure when none is cached.
            var offlineCache = await CacheManager.GetStoredObject<UserSignature>(CacheStorageType.Local, CacheStorageKeyType.UserSignature);
            if (offlineCache != null) { return new Result<UserSignature>(true, true, offlineCache, "Retrieved cached"); }

            return MyProfileMapper.UserSignatureDetailToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Uploads a signature from the given file stream, which is passed to the service client
        /// and left for the caller to dispose. The cached signature is not replaced, so
        /// GetUserSignature's fallbacks return the earlier image until it next fetches successfully
        /// from the network.
        /// </summary>
        public async Task<ResultPrimitive<int>> SaveUserSignature(FileStream signatureStream)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline) if (!serverOffline.IsOnline) return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerOfflineException, null, serverOffline.Message);
                    var currentUser = await GetCurrentLoggedInUser();
                    // The session identifier and the stream are the only inputs to the upload. A
                    // failure here skips the mapping, and the catch clauses return the failure
                    // result.
                    var serviceResponse = await _myProfileServiceClient.SaveUserSignature(currentUser.SessionUid, signatureStream);
                    var response = BaseMapper.GenericIntResultToSuccess(serviceResponse);
                    return response;
                }
                catch (Shared.ServiceClient.Exceptions.OAuthException ex)
                {
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (Shared.ServiceClient.Exceptions.ClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (Shared.ServiceClient.Exceptions.ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (Shared.ServiceClient.Exceptions.ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            // Offline devices get the localized device-offline failure, and the stream is not
            // read.
            return BaseMapper.GenericIntResultToFailure(Platform.Models.PlatformModels.Enums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
