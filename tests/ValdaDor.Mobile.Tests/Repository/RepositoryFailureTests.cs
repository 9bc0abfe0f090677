/*
 * Feeds each repository a service client that throws, serves fixed data or times out, plus a
 * dictionary-backed ICacheManager, then checks the Result it returns. When a client throws, the
 * checks cover the failure type, the localized user message and the exception carried back. The
 * cache tests make a second call that the first call's cached entry or the client answers, so the
 * values coming back tell the two apart. Client methods a test does not use throw
 * NotSupportedException. The offline notification case changes device connectivity and a remote
 * flag and restores both in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using LaunchDarkly.Sdk;
using LaunchDarkly.Sdk.Client;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Claims;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.NewClaim;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications;
using ValdaDor.Mobile.Platform.Models.DataModels.Sync;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration;
using ValdaDor.Mobile.Repository.Repository.Cart;
using ValdaDor.Mobile.Repository.Repository.Expense;
using ValdaDor.Mobile.Repository.Repository.PushNotifications;
using ValdaDor.Mobile.Repository.Repository.Search;
using ValdaDor.Mobile.Repository.Repository.SiteMessage;
using ValdaDor.Mobile.Repository.Repository.Travel;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Cart.Response;
using ValdaDor.Mobile.Services.Models.Generic;
using ValdaDor.Mobile.Services.Models.Master;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Xamarin.Essentials;
using Xunit;
using WireExchangeRate = ValdaDor.Mobile.Services.Models.Expense.Currency.ExchangeRate;
using WireSiteMessage = ValdaDor.Mobile.Services.Models.Messages.SiteMessage;
using Receipt = ValdaDor.Mobile.Platform.Models.DataModels.Expense.Receipt.ReceiptAttachment;
using WireReceipt = ValdaDor.Mobile.Services.Models.Expense.Receipt.ReceiptAttachment;

namespace ValdaDor.Mobile.Tests.Repository
{
    /// <summary>
    /// A service client that throws must come back as the failed result the view model shows:
    /// the failure type it branches on and the message it puts on screen. Runs with the server's
    /// jobs, as the offline cases switch the device's network and the server status for a moment.
    /// </summary>
    [Collection("Server")]
    public class RepositoryFailureTests
    {
        /// <summary>
        /// The status code goes in twice, as the code and as its enum name for the reason text
        /// (BadRequest gives "BadRequest"). URL, method and empty body are the same for every case,
        /// so only the status differs between the ClientException and ServerException rows.
        /// </summary>
        private static HttpClientException http(HttpStatusCode code) =>
            new HttpClientException("call failed", "http://127.0.0.1:5080/sitemessages", HttpMethod.Get, "", code, code.ToString());

        /// <summary>
        /// Each row is an exception for the client to throw, the FailureType the repository must
        /// report and the LocalizationKey whose localized text must become the user message.
        /// </summary>
        public static IEnumerable<object[]> Failures()
        {
            yield return new object[] { new ClientException(http(HttpStatusCode.BadRequest)), FailureType.ClientException, LocalizationKey.RepositoryClientException };
            yield return new object[] { new ServerException(http(HttpStatusCode.InternalServerError)), FailureType.ServerException, LocalizationKey.RepositoryServerException };
            yield return new object[] { new ServiceTimeoutException("timed out", null), FailureType.ServiceTimeoutException, LocalizationKey.RepositoryServiceTimeoutException };
            // An exception outside the service client types is expected to fall through to the
            // generic Exception failure and the unexpected-error message.
            yield return new object[] { new InvalidOperationException("boom"), FailureType.Exception, LocalizationKey.RepositoryUnexpectedErrorOccured };
        }

        /// <summary>
        /// Assert.Same requires the very instance the client threw to come back on the result, not
        /// just one of the same type. A failed result must also carry null Data.
        /// </summary>
        [Theory]
        [MemberData(nameof(Failures))]
        public async Task Site_messages_turn_a_thrown_exception_into_a_localized_failure(Exception thrown, FailureType expectedType, LocalizationKey expectedMessage)
        {
            // The signed-in user lets the repository get past its session check and reach the
            // client. The empty-cache test below shows the other branch.
            var repository = new SiteMessageRepository(FakeCache.WithLoggedInUser(), new ThrowingSiteMessageClient(thrown));

            var result = await repository.GetSiteMessageList();

            Assert.True(result.HasFailed);
            Assert.Null(result.Data);
            Assert.Equal(expectedType, result.FailureType);
            Assert.Equal(LocalizationHelper.Localize(expectedMessage), result.UserMessage);
            Assert.Same(thrown, result.Exception);
        }

        [Fact]
        public async Task Server_offline_is_shown_with_the_servers_own_message()
        {
            // Unlike the mapped exceptions, this one's own message is expected on screen as is,
            // under the general ServiceClientException type rather than a type of its own.
            var thrown = new ServerOfflineException("Down for maintenance until 18:00");
            var repository = new SiteMessageRepository(FakeCache.WithLoggedInUser(), new ThrowingSiteMessageClient(thrown));

            var result = await repository.GetSiteMessageList();

            Assert.Equal(FailureType.ServiceClientException, result.FailureType);
            Assert.Equal("Down for maintenance until 18:00", result.UserMessage);
        }

        [Fact]
        public async Task Without_a_signed_in_user_the_client_is_not_called_and_the_session_failure_is_shown()
        {
            var client = new ThrowingSiteMessageClient(new InvalidOperationException("must not be called"));
            // An empty FakeCache has no CurrentLoggedInUser, so GetStoredObject yields null. If
            // the repository still called the client, the InvalidOperationException would surface
            // as an Exception failure and Calls would be 1. The test expects the OAuth failure and
            // 0.
            var repository = new SiteMessageRepository(new FakeCache(), client);

            var result = await repository.GetSiteMessageList();

            Assert.Equal(FailureType.OAuthAuthorizationException, result.FailureType);
            Assert.Equal(LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException), result.UserMessage);
            Assert.Equal(0, client.Calls);
        }

        /// <summary>
        /// Every method counts the call before throwing, so Calls records whether the repository
        /// reached the client even though no call ever returns.
        /// </summary>
        private class ThrowingSiteMessageClient : ISiteMessageServiceClient
        {
            private readonly Exception _exception;
            public ThrowingSiteMessageClient(Exception exception) => _exception = exception;
            public int Calls { get; private set; }

            public Task<List<WireSiteMessage>> GetSiteMessageList(Guid sessionUid)
            {
                // The count must come before the throw, or it would never be recorded.
                Calls++;
                throw _exception;
            }

            public Task<bool> MarkSiteMessageAsRead(Guid sessionUid, int messageId, bool markAsRead)
            {
                Calls++;
                throw _exception;
            }
        }

        /// <summary>
        /// Entries are keyed by the key's enum name followed by uniqueKey, so Receipts with
        /// uniqueKey "7" is stored as "Receipts7". A null uniqueKey adds nothing, giving
        /// "Receipts". Storage type and expiry are ignored, so every storage type shares one set of
        /// entries and nothing expires.
        /// </summary>
        private class FakeCache : ICacheManager
        {
            private readonly Dictionary<string, object> _store = new Dictionary<string, object>();

            public static FakeCache WithLoggedInUser()
            {
                var cache = new FakeCache();
                // The user is stored under the same string GetStoredObject builds for a null
                // uniqueKey. Its session uid is random per cache and its token expires an hour
                // after the current UTC time.
                cache._store[CacheStorageKeyType.CurrentLoggedInUser.ToString()] = new CurrentLoggedInUser
                {
                    SessionUid = Guid.NewGuid(),
                    AccessToken = new AccessToken { Token = "t", ExpiryDate = DateTimeOffset.UtcNow.AddHours(1) }
                };
                return cache;
            }

            /// <summary>
            /// A missing key returns null. So does an entry of another type, because of the as
            /// cast, rather than throwing.
            /// </summary>
            public Task<TValue> GetStoredObject<TValue>(CacheStorageType storageType, CacheStorageKeyType key, string uniqueKey = null) where TValue : class =>
                Task.FromResult(_store.TryGetValue($"{key}{uniqueKey}", out var value) ? value as TValue : null);

            /// <summary>
            /// Overwrites any entry under the same key and always reports true.
            /// </summary>
            public Task<bool> InsertObject<TValue>(CacheStorageType storageType, CacheStorageKeyType key, CacheStoreExpiryTimeType cacheExpiryTime, TValue value, string uniqueKey = null) where TValue : class
            {
                _store[$"{key}{uniqueKey}"] = value;
                return Task.FromResult(true);
            }

            /// <summary>
            /// Reports whether an entry was actually there to remove.
            /// </summary>
            public Task<bool> RemoveObject(CacheStorageType storageType, CacheStorageKeyType key, string uniqueKey = null) =>
                Task.FromResult(_store.Remove($"{key}{uniqueKey}"));

            public Task ClearAll()
            {
                _store.Clear();
                return Task.CompletedTask;
            }

            public Task Flush() => Task.CompletedTask;
        }

        [Fact]
        public async Task A_server_error_on_a_new_claim_keeps_the_signed_in_session()
        {
            var cache = FakeCache.WithLoggedInUser();
            // The session uid is read before the failing call and compared after it. The test
            // therefore fails if the repository removes or replaces the cached user when the cart
            // client throws a ServerException.
            var session = (await cache.GetStoredObject<CurrentLoggedInUser>(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser)).SessionUid;
            var repository = new CartRepository<AttachmentOcr, ExpenseCart, ExpenseCartItem, FileAttachmentOcrDetail>(cache, new ServerErrorCartClient(), null);

            var result = await repository.CreateNewCart(new NewClaimContext(), new ExpenseClaimContext(), new ObservableCollection<AttachmentOcr>());

            Assert.Equal(FailureType.ServerException, result.FailureType);
            Assert.Equal(LocalizationHelper.Localize(LocalizationKey.RepositoryServerException), result.UserMessage);
            Assert.Equal(session, (await cache.GetStoredObject<CurrentLoggedInUser>(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser)).SessionUid);
        }

        [Fact]
        public async Task A_receipt_fetched_by_id_is_kept_in_the_cached_receipt_list()
        {
            var cache = FakeCache.WithLoggedInUser();
            // The cache starts with receipts 1 and 2, the second with an empty supplier. The
            // client's list would return Cape Cabs and Waterfront Parking instead, so a Harbour
            // Grill first entry shows the list below was read from the cache.
            await cache.InsertObject(CacheStorageType.Local, CacheStorageKeyType.Receipts, CacheStoreExpiryTimeType.OneDay,
                new List<Receipt> { new Receipt { Id = 1, SupplierName = "Harbour Grill" }, new Receipt { Id = 2, SupplierName = "" } });
            var repository = new ExpenseRepository(cache, new ReceiptClient(), null);

            // The client answers id 2 with supplier Cape Cabs. The expected cached list, Harbour
            // Grill then Cape Cabs, means the fetched receipt must take receipt 2's place, in the
            // same position, rather than being appended.
            var fetched = await repository.GetReceiptById(2);
            var cached = await repository.GetReceipts(true);

            Assert.True(fetched.IsSuccess);
            Assert.True(cached.IsSuccess);
            Assert.Equal(new[] { "Harbour Grill", "Cape Cabs" }, cached.Data.Select(r => r.SupplierName));
        }

        [Fact]
        public async Task A_receipt_captured_offline_stays_queued_while_the_list_is_refreshed()
        {
            var cache = FakeCache.WithLoggedInUser();
            // Only the offline queue is seeded, under OfflineReceipts; the main Receipts entry
            // starts empty. The queued receipt has no id, only a sync guid.
            await cache.InsertObject(CacheStorageType.Local, CacheStorageKeyType.OfflineReceipts, CacheStoreExpiryTimeType.Default,
                new List<Receipt> { new Receipt { OfflineSyncGuid = Guid.NewGuid(), SupplierName = "Harbour Grill" } });
            var repository = new ExpenseRepository(cache, new ReceiptClient(), null);

            await repository.GetReceipts();
            // The second refresh is the one checked. The queued Harbour Grill must still be merged
            // in after the first refresh has run, beside the client's Cape Cabs and Waterfront
            // Parking. Names are sorted because order is not part of the check.
            var refreshed = await repository.GetReceipts();

            Assert.Equal(new[] { "Cape Cabs", "Harbour Grill", "Waterfront Parking" }, refreshed.Data.Select(r => r.SupplierName).OrderBy(n => n));
        }

        [Fact]
        public async Task A_delta_sync_keeps_the_older_receipts_in_the_cached_list()
        {
            var repository = new ExpenseRepository(FakeCache.WithLoggedInUser(), new ReceiptClient(), null);

            await repository.GetReceipts();
            // The first GetReceipts caches Cape Cabs and Waterfront Parking. The delta returns
            // only Harbour Grill, so the three-name result means the delta is merged into the
            // cached list rather than replacing it.
            await repository.SyncReceiptsFromLastDate(DateTime.Now.AddMinutes(-1));
            var cached = await repository.GetReceipts(true);

            Assert.Equal(new[] { "Cape Cabs", "Harbour Grill", "Waterfront Parking" }, cached.Data.Select(r => r.SupplierName).OrderBy(n => n));
        }

        [Fact]
        public async Task Categories_cached_for_one_filter_do_not_answer_another_after_a_timeout()
        {
            var repository = new ExpenseRepository(FakeCache.WithLoggedInUser(), new ReceiptClient(), null);
            Assert.True((await repository.GetExpenseCategories(11, "taxi", false, false, true, true)).IsSuccess);

            // The client throws a timeout for every filter but "taxi". Getting
            // ServiceTimeoutException back means the "meal" request did not reuse the entry cached
            // for "taxi" with the same business unit and flags.
            var result = await repository.GetExpenseCategories(11, "meal", false, false, true, true);

            Assert.Equal(FailureType.ServiceTimeoutException, result.FailureType);
        }

        // Answers a new claim as the cart service does when the server fails with 500 and no body;
        // the exception carries the request it was sent.
        private class ServerErrorCartClient : ICartServiceClient<ExpenseCart>
        {
            public Task<CartResponse> CreateNewCart(ExpenseCart request, Guid sessionUid) =>
                throw new ServerException(new HttpClientException("Request failed.", "http://127.0.0.1:5080/Cart/Expense/Create", HttpMethod.Post, "", HttpStatusCode.InternalServerError, "Internal Server Error"),
                    Newtonsoft.Json.JsonConvert.SerializeObject(request));

            /// <summary>
            /// Only CreateNewCart is expected. A call to either of these would surface as something
            /// other than the ServerException the test asserts.
            /// </summary>
            public Task<CartResponse> AddCartItem(ExpenseCart request, Guid sessionUid) => throw new NotSupportedException();
            public Task<CartResponse> UpdateCartItem(ExpenseCart request, Guid sessionUid) => throw new NotSupportedException();
        }

        // Serves a receipt by id, now with its supplier, a list of two receipts, one receipt as
        // the recent change and the categories for "taxi"; any other filter times out and every
        // other call fails.
        private class ReceiptClient : IExpenseServiceClient
        {
            /// <summary>
            /// The supplier is Cape Cabs whatever id is asked for. The test relies on that
            /// differing from the empty supplier cached for id 2.
            /// </summary>
            public Task<WireReceipt> GetReceiptById(Guid sessionUid, int receiptId) =>
                Task.FromResult(new WireReceipt { Id = receiptId, Supplier = "Cape Cabs" });

            /// <summary>
            /// Ids 1 and 2 with a new OfflineSyncGuid on every call. Together with the delta
            /// receipt 3 and the offline Harbour Grill, this gives the three-name lists the tests
            /// expect.
            /// </summary>
            public Task<List<WireReceipt>> GetReceipts(Guid sessionUid) =>
                Task.FromResult(new List<WireReceipt>
                {
                    new WireReceipt { Id = 1, ReceiptId = 1, OfflineSyncGuid = Guid.NewGuid(), Supplier = "Cape Cabs" },
                    new WireReceipt { Id = 2, ReceiptId = 2, OfflineSyncGuid = Guid.NewGuid(), Supplier = "Waterfront Parking" }
                });

            public Task<ValdaDor.Mobile.Services.Models.Expense.Summary.ExpenseSummaryOverview> GetClaimSummary(Guid sessionUid) => throw new NotSupportedException();
            public Task<List<ValdaDor.Mobile.Services.Models.Category.ExpenseCategoryRules>> GetExpenseCategories(Guid sessionUid, int businessUnitId, string filter, bool isAdvance, bool isAllowance, bool isTripExpense, bool isGeneralExpense) =>
                filter == "taxi" ? Task.FromResult(new List<ValdaDor.Mobile.Services.Models.Category.ExpenseCategoryRules> { new() { Id = 2, Description = "Taxi" } }) : throw new ServiceTimeoutException("timed out", null);
            public Task<ExpenseCart> GetClaimDetail(Guid sessionUid, int cartId, int itemNumber) => throw new NotSupportedException();
            public Task UpdateCostCenters(Guid sessionUid, List<ValdaDor.Mobile.Services.Models.Shared.CostCenterAllocation> costCenters, int cartId, short itemNumber) => throw new NotSupportedException();
            public Task<List<ValdaDor.Mobile.Services.Models.Expense.Trip.ExpenseLinkedTrip>> GetTripList(Guid sessionUid, int companyId, int userId) => throw new NotSupportedException();
            public Task<ValdaDor.Mobile.Services.Models.Permissions.ExpensePermissions> GetExpensePermissions(Guid sessionUid) => throw new NotSupportedException();
            public Task DeleteCartItem(Guid sessionUid, int cartId, int itemNumber, bool reAddToReceipts) => throw new NotSupportedException();
            public Task<List<WireReceipt>> SyncReceipts(Guid sessionUid, List<WireReceipt> receipts) => throw new NotSupportedException();
            /// <summary>
            /// The date is ignored; every call returns receipt 3, Harbour Grill.
            /// </summary>
            public Task<List<WireReceipt>> SyncReceiptsFromLastDate(Guid sessionUid, DateTime lastSyncDate) =>
                Task.FromResult(new List<WireReceipt> { new WireReceipt { Id = 3, ReceiptId = 3, OfflineSyncGuid = Guid.NewGuid(), Supplier = "Harbour Grill" } });
            public Task DeleteManyReceipts(Guid sessionUid, List<WireReceipt> deleteReceipts) => throw new NotSupportedException();
            public Task DeleteReceiptById(Guid sessionUid, int receiptId) => throw new NotSupportedException();
            public Task<List<ValdaDor.Mobile.Services.Models.Payment.FormOfPayment>> GetFormOfPayment(Guid sessionUid) => throw new NotSupportedException();
        }

        [Fact]
        public async Task A_cached_exchange_rate_answers_only_for_its_own_currency_pair()
        {
            var repository = new SearchMasterRepository(FakeCache.WithLoggedInUser(), new RateClient());
            Assert.Equal(18.25m, (await repository.GetExchangeRate("USD", "ZAR")).Data.ExchangeRateValue);

            // The USD to ZAR rate of 18.25 is cached first. The EUR request, made with true as its
            // last argument, must still return the client's 19.75, so a rate cached for one pair
            // must not answer for another.
            var result = await repository.GetExchangeRate("EUR", "ZAR", true);

            Assert.True(result.IsSuccess);
            Assert.Equal(19.75m, result.Data.ExchangeRateValue);
        }

        [Fact]
        public async Task Cached_exchange_rates_answer_only_for_their_own_filter()
        {
            var repository = new SearchMasterRepository(FakeCache.WithLoggedInUser(), new RateClient());
            await repository.GetExchangeRates("USD");

            // RateClient echoes the filter as the currency code, so a single EUR entry shows the
            // client was asked for "EUR" and the cached "USD" list was not returned.
            var result = await repository.GetExchangeRates("EUR", true);

            Assert.Equal("EUR", Assert.Single(result.Data).CurrencyCode);
        }

        /// <summary>
        /// The code on each returned rate names the filter that fetched it. The exchange rate is
        /// 18.25 only when converting from USD and 19.75 from any other currency.
        /// </summary>
        private class RateClient : ISearchMasterServiceClient
        {
            public Task<List<MasterExchangeRate>> GetExchangeRates(Guid sessionUid, string filter) =>
                Task.FromResult(new List<MasterExchangeRate> { new MasterExchangeRate { CurrencyCode = filter } });

            public Task<WireExchangeRate> GetExchangeRate(Guid sessionUid, string fromCurrency, string toCurrency) =>
                Task.FromResult(new WireExchangeRate { ExchangeRateValue = fromCurrency == "USD" ? 18.25m : 19.75m });

            public Task<List<MasterCountry>> GetCountries() => throw new NotSupportedException();
            public Task<List<KeyValueIntStr>> GetCompanyTypes(Guid sessionUid) => throw new NotSupportedException();
            public Task<List<MasterBank>> GetBanks(Guid sessionUid) => throw new NotSupportedException();
            public Task<List<KeyValueIntStr>> GetCardTypes(Guid sessionUid) => throw new NotSupportedException();
            public Task<List<MasterLoyaltyType>> GetLoyaltyTypes(Guid sessionUid) => throw new NotSupportedException();
            public Task<List<MasterIdCodeValue>> GetMealTypes(Guid sessionUid) => throw new NotSupportedException();
            public Task<List<MasterProvince>> GetProvinces(Guid sessionUid) => throw new NotSupportedException();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task A_message_read_offline_queues_only_the_read_messages_of_its_category(bool deviceOffline)
        {
            var cache = FakeCache.WithLoggedInUser();
            // Notification 1 is read and notification 2 unread, so the queued list shows whether
            // unread messages are kept out.
            var group = new PushNotificationGroup();
            group.Notifications.Add(new PushNotification { Id = 1, IsRead = true });
            group.Notifications.Add(new PushNotification { Id = 2 });
            // Awaited outside the try, before either offline switch is set.
            await RemoteConfigManager.Current.DefaultInitialise();
            try
            {
                // The true case cuts the device's network. The false case keeps the network but
                // sets the server status flag to offline with a message, so both offline paths are
                // covered.
                if (deviceOffline) Connectivity.SetNetworkAccess(NetworkAccess.None);
                else LdClient.SetJsonFlag("current-server-status", LdValue.Parse("{ \"IsOnline\": false, \"Message\": \"Down\" }"));
                await new PushNotificationRepository(cache, null).MarkMessageAsRead(group);
            }
            finally
            {
                // Both are reset whichever one was changed, even when MarkMessageAsRead throws.
                // Otherwise the offline state would carry over into the other tests sharing the
                // Server collection.
                Connectivity.SetNetworkAccess(NetworkAccess.Internet);
                LdClient.SetJsonFlag("current-server-status", LdValue.Null);
            }

            var queued = await cache.GetStoredObject<PushNotificationSync>(CacheStorageType.Local, CacheStorageKeyType.PushNotificationsOfflineSyncList);
            // The queue must hold exactly one entry for this group, listing only notification 1.
            // Count checks the total separately from the entry's contents.
            Assert.Equal(new[] { 1 }, queued.ItemsToSync.Single().Notifications.Select(n => n.Id));
            Assert.Equal(1, queued.Count);
        }

        [Fact]
        public async Task Cached_trip_documents_answer_only_for_their_own_item()
        {
            var repository = new TripItineraryRepository(FakeCache.WithLoggedInUser(), new DocumentClient(), new SavedAttachments(), null);
            var cart = Guid.NewGuid();
            // Same cart and cart id, items 1 and 2. DocumentClient numbers them 101 and 102, so
            // the cached entries can be told apart.
            await repository.GetTripDocuments(cart, 7, 1, false);
            await repository.GetTripDocuments(cart, 7, 2, false);

            // Expecting only 101 means fetching item 2 did not overwrite or join the entry cached
            // for item 1.
            var result = await repository.GetTripDocuments(cart, 7, 1, false, true);

            Assert.Equal(101, Assert.Single(result.Data).Id);
        }

        // Serves one document per item, numbered 100 and the item's number.
        private class DocumentClient : ITripItineraryServiceClient
        {
            public Task<List<FileTravelAttachmentDetail>> GetTripDocuments(Guid sessionGuid, int cartId, int itemNumber, bool includeFilePayload) =>
                Task.FromResult(new List<FileTravelAttachmentDetail> { new FileTravelAttachmentDetail { Id = 100 + itemNumber } });

            public Task<List<ValdaDor.Mobile.Services.Models.Travel.Itinerary.TravelCartOverview>> GetItineraryTripList(Guid sessionGuid, bool includeFutureTrips, bool includePastTrips, int daysToGoBack) => throw new NotSupportedException();
            public Task<List<TravelCart>> GetTripListDetails(Guid sessionGuid, bool includeFilePayload, Guid cartGuid) => throw new NotSupportedException();
            public Task<List<ValdaDor.Mobile.Services.Models.Travel.Itinerary.TravelCartSummary>> GetFutureTripDetails(Guid sessionGuid) => throw new NotSupportedException();
            public Task<int> AddTripDocument(Guid sessionGuid, Guid cartGuid, int cartId, int itemNumber, short attachmentTypeId, System.IO.FileStream file) => throw new NotSupportedException();
            public Task<bool> DeleteDocument(Guid sessionGuid, Guid cartGuid, int cartId, int itemNumber, int attachmentId) => throw new NotSupportedException();
            public Task<List<ValdaDor.Mobile.Services.Models.Travel.Transfer.TransferUpdate>> GetTransferUpdates(Guid sessionGuid, Guid cartGuid, int itemNumber) => throw new NotSupportedException();
        }

        // Saves each downloaded document under its own id.
        private class SavedAttachments : IAttachmentRepository
        {
            /// <summary>
            /// Echoes the requested id on the saved attachment, so each document keeps the id
            /// DocumentClient gave it.
            /// </summary>
            public Task<Result<Attachment>> DownloadAndSaveAttachmentLocally(Guid guid, int id, ValdaDor.Mobile.Platform.Models.Enums.AttachmentType typeId, bool getCached = true) =>
                Task.FromResult(new Result<Attachment>(true, false, new Attachment { Id = id }, ""));

            public Task<Result<Attachment>> UploadAttachment(Attachment attachment, System.IO.FileStream stream, bool isOcrRequired) => throw new NotSupportedException();
        }
    }
}
