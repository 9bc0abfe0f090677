/*
 * Checks the cache manager across its in-memory, local and secure stores. Two managers share one
 * cache name: Cache has a default cache time of 30, while DueCache's negative default makes
 * Default entries due at once. Each test uses a new key and goes through the same cycle of
 * inserting, reading back, then removing, clearing or letting entries expire. It covers expiry by
 * default time and by explicit date, appending to stored lists, removal from one store only,
 * clearing one object type, and clearing everything.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Services.Cache;
using Xunit;

namespace ValdaDor.Mobile.Tests.Services
{
    public class CacheManagerTests
    {
        private const string CacheName = "ValdaDor.Mobile.Tests";
        private static readonly CacheManager Cache = new CacheManager(CacheName, 30);
        // A default cache time below zero makes every Default entry due as soon as it is stored.
        private static readonly CacheManager DueCache = new CacheManager(CacheName, -1);

        /// <summary>
        /// A new GUID for each test keeps entries apart, since the managers are static and the
        /// local and secure stores outlast a single test.
        /// </summary>
        private static string newKey() => Guid.NewGuid().ToString("N");

        [Theory]
        [InlineData(CacheStorageType.InMemory)]
        [InlineData(CacheStorageType.Local)]
        [InlineData(CacheStorageType.Secure)]
        public async Task A_stored_object_is_returned_until_it_is_removed(CacheStorageType storage)
        {
            var key = newKey();
            Assert.True(await Cache.InsertObject(storage, CacheStorageKeyType.MessageList,
                CacheStoreExpiryTimeType.OneHour, "hello", key));

            Assert.Equal("hello", await Cache.GetStoredObject<string>(storage, CacheStorageKeyType.MessageList, key));

            // RemoveObject reports true, and a read afterwards gives null rather than the old
            // value.
            Assert.True(await Cache.RemoveObject(storage, CacheStorageKeyType.MessageList, key));
            Assert.Null(await Cache.GetStoredObject<string>(storage, CacheStorageKeyType.MessageList, key));
        }

        [Theory]
        [InlineData(CacheStorageType.InMemory)]
        [InlineData(CacheStorageType.Local)]
        [InlineData(CacheStorageType.Secure)]
        public async Task An_expired_object_is_not_returned(CacheStorageType storage)
        {
            var key = newKey();
            // The entry is written through DueCache but read through Cache, so the test depends on
            // both managers reaching the same stores under the shared cache name.
            Assert.True(await DueCache.InsertObject(storage, CacheStorageKeyType.MessageList,
                CacheStoreExpiryTimeType.Default, "stale", key));

            Assert.Null(await Cache.GetStoredObject<string>(storage, CacheStorageKeyType.MessageList, key));
        }

        /// <summary>
        /// The counterpart to the expiry test: with Cache's default time of 30, a Default entry
        /// read straight after insert is still live.
        /// </summary>
        [Fact]
        public async Task The_default_cache_time_keeps_an_object_until_it_expires()
        {
            var key = newKey();
            await Cache.InsertObject(CacheStorageType.Local, CacheStorageKeyType.MessageList,
                CacheStoreExpiryTimeType.Default, "fresh", key);

            Assert.Equal("fresh", await Cache.GetStoredObject<string>(CacheStorageType.Local,
                CacheStorageKeyType.MessageList, key));
        }

        [Fact]
        public async Task Removing_from_one_store_leaves_the_others()
        {
            // The same key and key type are used in two stores, so removing from one must not
            // touch the other.
            var key = newKey();
            await Cache.InsertObject(CacheStorageType.InMemory, CacheStorageKeyType.ApprovalList,
                CacheStoreExpiryTimeType.OneHour, "memory", key);
            await Cache.InsertObject(CacheStorageType.Local, CacheStorageKeyType.ApprovalList,
                CacheStoreExpiryTimeType.OneHour, "local", key);

            await Cache.RemoveObject(CacheStorageType.InMemory, CacheStorageKeyType.ApprovalList, key);

            Assert.Null(await Cache.GetStoredObject<string>(CacheStorageType.InMemory, CacheStorageKeyType.ApprovalList, key));
            Assert.Equal("local", await Cache.GetStoredObject<string>(CacheStorageType.Local,
                CacheStorageKeyType.ApprovalList, key));
        }

        [Fact]
        public async Task Inserting_a_list_appends_to_the_stored_list()
        {
            var key = newKey();
            // This overload takes a list and no expiry type; a second insert under the same key
            // appends, turning [1] and then [2, 3] into [1, 2, 3] instead of replacing it.
            Assert.True(await Cache.InsertObject(CacheStorageType.Local, CacheStorageKeyType.QuickSlipList,
                new List<int> { 1 }, uniqueKey: key));
            Assert.True(await Cache.InsertObject(CacheStorageType.Local, CacheStorageKeyType.QuickSlipList,
                new List<int> { 2, 3 }, uniqueKey: key));

            Assert.Equal(new List<int> { 1, 2, 3 }, await Cache.GetStoredObject<List<int>>(CacheStorageType.Local,
                CacheStorageKeyType.QuickSlipList, key));
        }

        [Fact]
        public async Task A_list_past_its_expiry_date_is_not_returned()
        {
            var key = newKey();
            // An explicit expiry one minute in the past makes the list due the moment it is
            // stored.
            await Cache.InsertObject(CacheStorageType.InMemory, CacheStorageKeyType.QuickSlipList,
                new List<int> { 1 }, DateTimeOffset.Now.AddMinutes(-1), key);

            Assert.Null(await Cache.GetStoredObject<List<int>>(CacheStorageType.InMemory,
                CacheStorageKeyType.QuickSlipList, key));
        }

        [Fact]
        public async Task Clearing_a_type_invalidates_only_objects_of_that_type()
        {
            // Both entries share one key and store and differ in key type and object type, so only
            // the type argument of ClearFromCache decides what is cleared.
            var key = newKey();
            await Cache.InsertObject(CacheStorageType.Local, CacheStorageKeyType.TripDocumentsList,
                CacheStoreExpiryTimeType.OneHour, "text", key);
            await Cache.InsertObject(CacheStorageType.Local, CacheStorageKeyType.ExpenseCategoryList,
                new List<int> { 7 }, uniqueKey: key);

            await Cache.ClearFromCache<string>();

            Assert.Null(await Cache.GetStoredObject<string>(CacheStorageType.Local, CacheStorageKeyType.TripDocumentsList, key));
            Assert.Equal(new List<int> { 7 }, await Cache.GetStoredObject<List<int>>(CacheStorageType.Local,
                CacheStorageKeyType.ExpenseCategoryList, key));
        }

        [Fact]
        public async Task Clearing_all_empties_every_store()
        {
            var key = newKey();
            foreach (var storage in new[] { CacheStorageType.InMemory, CacheStorageType.Local, CacheStorageType.Secure })
                await Cache.InsertObject(storage, CacheStorageKeyType.MessageList, CacheStoreExpiryTimeType.OneHour, "x", key);

            // One ClearAll call must empty all three stores, not just the first.
            await Cache.ClearAll();

            foreach (var storage in new[] { CacheStorageType.InMemory, CacheStorageType.Local, CacheStorageType.Secure })
                Assert.Null(await Cache.GetStoredObject<string>(storage, CacheStorageKeyType.MessageList, key));
        }
    }
}
