/*
 * Provides shared helpers for repositories: it loads the logged-in user from the local cache and
 * checks its token, reads a remote server-status flag, tests network access, clears the cache and
 * passes errors to logging. The cart repository calls them in a fixed order before each service
 * call: load the user, confirm internet access, then confirm the server is flagged online.
 */
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.Logging;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Xamarin.Essentials;
using ServiceClientExceptions = ValdaDor.Shared.ServiceClient.Exceptions;

namespace ValdaDor.Mobile.Repository.Repository.Base
{
    public class RepositoryBase
    {
        public RepositoryBase(ICacheManager cacheManager)
        {
            CacheManager = cacheManager;
        }

        public ICacheManager CacheManager { get; }
      
        /// <summary>
        /// Returns the cached user or throws OAuthException when none is stored. When isOnline is
        /// true the token gets 15 minutes of grace, so an expiry of 10:00 passes at 10:14 and
        /// throws at 10:16. With isOnline false the expiry is not checked at all.
        /// </summary>
        public async Task<CurrentLoggedInUser> GetCurrentLoggedInUser(bool isOnline = true)
        {
            var cachedUser =
                await CacheManager.GetStoredObject<CurrentLoggedInUser>(CacheStorageType.Local,
                    CacheStorageKeyType.CurrentLoggedInUser);

            if (cachedUser == null)
            {
                if(isOnline)
                    throw new OAuthException(LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
                throw new OAuthException(LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
            }

            if(isOnline)
                if (cachedUser.AccessToken.ExpiryDate.AddMinutes(15) < DateTimeOffset.UtcNow)
                    throw new OAuthException(LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));

            return cachedUser;
        }
        
        protected ServerStatusConfig FetchServerConfig()
        {
            var serverConfigResultsApp =
                RemoteConfigManager.Current.GetJsonFeatureFlag<ServerStatusConfig>("current-server-status");

            // A failed or empty flag lookup is treated as online with no message, so a missing
            // flag does not block calls.
            return serverConfigResultsApp.HasFailed || serverConfigResultsApp.Data == null ? new ServerStatusConfig
            {
                IsOnline = true,
                Message = string.Empty
            } : serverConfigResultsApp.Data;
        }

        public void ClearCache()
        {
            CacheManager.ClearAll();
        }

        public void LogServiceClientException(Exception ex)
        {
            LoggingManager.Current.SendRepositoryError(ex);
        }

        public bool IsDeviceOnline()
        {
            var networkAccess = Connectivity.NetworkAccess;
            // Only full internet access counts; limited or local-only access is treated as
            // offline.
            return networkAccess == NetworkAccess.Internet;
        }
    }
}
