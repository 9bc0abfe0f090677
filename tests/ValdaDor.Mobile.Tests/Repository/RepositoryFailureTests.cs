using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Repository.SiteMessage;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Xunit;
using WireSiteMessage = ValdaDor.Mobile.Services.Models.Messages.SiteMessage;

namespace ValdaDor.Mobile.Tests.Repository
{
    /// <summary>
    /// A service client that throws must come back as the failed result the view model shows:
    /// the failure type it branches on and the message it puts on screen.
    /// </summary>
    public class RepositoryFailureTests
    {
        private static HttpClientException http(HttpStatusCode code) =>
            new HttpClientException("call failed", "http://127.0.0.1:5080/sitemessages", HttpMethod.Get, "", code, code.ToString());

        /// <summary>
        /// Each row gives the thrown exception, the failure type the result must carry, and the key
        /// of the message shown. Any exception not listed falls into the generic Exception row.
        /// </summary>
        public static IEnumerable<object[]> Failures()
        {
            // Client and server errors wrap the same kind of HTTP failure and differ only in
            // status code and outer type.
            yield return new object[] { new ClientException(http(HttpStatusCode.BadRequest)), FailureType.ClientException, LocalizationKey.RepositoryClientException };
            yield return new object[] { new ServerException(http(HttpStatusCode.InternalServerError)), FailureType.ServerException, LocalizationKey.RepositoryServerException };
            yield return new object[] { new ServiceTimeoutException("timed out", null), FailureType.ServiceTimeoutException, LocalizationKey.RepositoryServiceTimeoutException };
            yield return new object[] { new InvalidOperationException("boom"), FailureType.Exception, LocalizationKey.RepositoryUnexpectedErrorOccured };
        }

        [Theory]
        [MemberData(nameof(Failures))]
        public async Task Site_messages_turn_a_thrown_exception_into_a_localized_failure(Exception thrown, FailureType expectedType, LocalizationKey expectedMessage)
        {
            var repository = new SiteMessageRepository(FakeCache.WithLoggedInUser(), new ThrowingSiteMessageClient(thrown));

            var result = await repository.GetSiteMessageList();

            Assert.True(result.HasFailed);
            Assert.Null(result.Data);
            Assert.Equal(expectedType, result.FailureType);
            Assert.Equal(LocalizationHelper.Localize(expectedMessage), result.UserMessage);
            // The result keeps the thrown instance itself, not a wrapper or a copy.
            Assert.Same(thrown, result.Exception);
        }

        [Fact]
        public async Task Server_offline_is_shown_with_the_servers_own_message()
        {
            // Here the user message is the exception's own text, not a localized string.
            var thrown = new ServerOfflineException("Down for maintenance until 18:00");
            var repository = new SiteMessageRepository(FakeCache.WithLoggedInUser(), new ThrowingSiteMessageClient(thrown));

            var result = await repository.GetSiteMessageList();

            Assert.Equal(FailureType.ServiceClientException, result.FailureType);
            Assert.Equal("Down for maintenance until 18:00", result.UserMessage);
        }

        [Fact]
        public async Task Without_a_signed_in_user_the_client_is_not_called_and_the_session_failure_is_shown()
        {
            // This client throws if it is ever called, and it counts each call.
            var client = new ThrowingSiteMessageClient(new InvalidOperationException("must not be called"));
            // The empty cache has no signed-in user entry.
            var repository = new SiteMessageRepository(new FakeCache(), client);

            var result = await repository.GetSiteMessageList();

            Assert.Equal(FailureType.OAuthAuthorizationException, result.FailureType);
            Assert.Equal(LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException), result.UserMessage);
            // Zero calls proves the session check runs before the client is reached.
            Assert.Equal(0, client.Calls);
        }

        private class ThrowingSiteMessageClient : ISiteMessageServiceClient
        {
            private readonly Exception _exception;
            public ThrowingSiteMessageClient(Exception exception) => _exception = exception;
            public int Calls { get; private set; }

            public Task<List<WireSiteMessage>> GetSiteMessageList(Guid sessionUid)
            {
                Calls++;
                throw _exception;
            }

            public Task<bool> MarkSiteMessageAsRead(Guid sessionUid, int messageId, bool markAsRead)
            {
                Calls++;
                throw _exception;
            }
        }

        private class FakeCache : ICacheManager
        {
            /// <summary>
            /// All storage types share this one dictionary. The storage type argument is ignored
            /// throughout.
            /// </summary>
            private readonly Dictionary<string, object> _store = new Dictionary<string, object>();

            public static FakeCache WithLoggedInUser()
            {
                var cache = new FakeCache();
                // The key is the enum name with no suffix. This matches lookups where uniqueKey is
                // null, because a null interpolates as nothing.
                cache._store[CacheStorageKeyType.CurrentLoggedInUser.ToString()] = new CurrentLoggedInUser
                {
                    SessionUid = Guid.NewGuid(),
                    AccessToken = new AccessToken { Token = "t", ExpiryDate = DateTimeOffset.UtcNow.AddHours(1) }
                };
                return cache;
            }

            public Task<TValue> GetStoredObject<TValue>(CacheStorageType storageType, CacheStorageKeyType key, string uniqueKey = null) where TValue : class =>
                Task.FromResult(_store.TryGetValue($"{key}{uniqueKey}", out var value) ? value as TValue : null);

            public Task<bool> InsertObject<TValue>(CacheStorageType storageType, CacheStorageKeyType key, CacheStoreExpiryTimeType cacheExpiryTime, TValue value, string uniqueKey = null) where TValue : class
            {
                _store[$"{key}{uniqueKey}"] = value;
                return Task.FromResult(true);
            }

            public Task<bool> RemoveObject(CacheStorageType storageType, CacheStorageKeyType key, string uniqueKey = null) =>
                Task.FromResult(_store.Remove($"{key}{uniqueKey}"));

            public Task ClearAll()
            {
                _store.Clear();
                return Task.CompletedTask;
            }

            public Task Flush() => Task.CompletedTask;
        }
    }
}
