/*
 * Gives the app one cache API over Akavache's in-memory, local and encrypted stores. The
 * constructor must run first: it fetches or creates an encryption password, registers the
 * encryption provider and initializes BlobCache under the given name. Reads, writes and removals
 * address an entry by the key enum's text followed by an optional suffix. The InsertObject
 * overloads read the existing entry through GetStoredObject so new items can be appended instead
 * of replacing it. Read or write failures other than a missing key purge cached objects of the
 * involved type from all three stores and log the error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Services.Cache
{
    /// <summary>
    /// Wraps the Akavache stores. InMemory, Local and Secure map to InMemory, LocalMachine and
    /// Secure, and any other storage type falls back to Secure.
    /// </summary>
    public class CacheManager : ICacheManager
    {
        /// <summary>
        /// Minutes used as the default lifetime for entries, passed to GetTimeValue and used by the
        /// list overload of InsertObject when no expiry is given.
        /// </summary>
        private readonly int _defaultCacheTime;

        public CacheManager(string cacheName, int cacheMinutes)
        {
            _defaultCacheTime = cacheMinutes;
            var secureStore = new PlatformSecureStore();
            // Blocks on the platform store so the password is known before any cache is created.
            var password = secureStore.RetrieveSecurePassword().GetAwaiter().GetResult();
            if (string.IsNullOrEmpty(password))
            {
                // First run only: a fresh GUID in "D" form (36 characters with hyphens) becomes
                // the password and is saved, so later launches decrypt the same Secure data.
                password = Guid.NewGuid().ToString("D");
                secureStore.SaveSecurePassword(password).GetAwaiter().GetResult();
            }

            IPasswordProtectedEncryptionProvider providerInstance = new PasswordProtectedEncryptionProvider();
            providerInstance.SetPassword(password);
            // Registered through Splat before BlobCache is initialized so the Secure store
            // resolves this password-protected provider.
            Splat.Locator.CurrentMutable.Register(() => providerInstance, typeof(IEncryptionProvider),
                null);

            // The application name is set before EnsureInitialized because Akavache uses it when
            // it places its local databases.
            BlobCache.ApplicationName = cacheName;
            BlobCache.EnsureInitialized();
        }

        public async Task<TValue> GetStoredObject<TValue>(CacheStorageType storageType, CacheStorageKeyType key,
            string uniqueKey = null) where TValue : class
        {
            try
            {
                // A null uniqueKey adds nothing, so the key is just the enum member's name; with a
                // member named A and uniqueKey "7" the key is "A7".
                var keyValue = $"{key}{uniqueKey}";

                return storageType switch
                {
                    CacheStorageType.Local => await BlobCache.LocalMachine.GetObject<TValue>(keyValue),
                    CacheStorageType.InMemory => await BlobCache.InMemory.GetObject<TValue>(keyValue),
                    CacheStorageType.Secure => await BlobCache.Secure.GetObject<TValue>(keyValue),
                    _ => await BlobCache.Secure.GetObject<TValue>(keyValue)
                };
            }
            catch (KeyNotFoundException)
            {
                // Akavache signals a missing key with KeyNotFoundException, which is reported as a
                // null result rather than logged as an error.
                return null;
            }
            catch (Exception e)
            {
                // Any other failure, such as an entry that no longer deserializes into TValue,
                // drops every TValue object from all three stores before logging, so the next read
                // starts empty.
                await ClearFromCache<TValue>();
                LoggingManager.Current.SendError(e);
                return null;
            }
        }

        public async Task<bool> InsertObject<TValue>(CacheStorageType storageType, CacheStorageKeyType key,
            CacheStoreExpiryTimeType cacheExpiryTime, TValue value,
            string uniqueKey = null) where TValue : class
        {
            try
            {
                var keyValue = $"{key}{uniqueKey}";
                TValue valueToStore;

                if (typeof(TValue) == typeof(ICollection))
                {
                    // Reads the current entry for the same key and store; a missing entry comes
                    // back null and the new value is stored as is.
                    valueToStore = await GetStoredObject<TValue>(storageType, key, uniqueKey);

                    if (valueToStore == null || EqualityComparer<TValue>.Default.Equals(valueToStore, default))
                    {
                        valueToStore = value;
                    }
                    else
                    {
                        // Builds an empty List<T> matching the stored collection's single generic
                        // argument, then copies old items first and new items after, so insertion
                        // order is kept.
                        var newList = CreateGenericList(valueToStore as ICollection);

                        if (newList == null)
                        {
                            // Thrown inside the try, so it ends in the general catch below, which
                            // purges TValue objects and returns false.
                            throw new ArgumentNullException("output",
                                $"Unable to create a generic list for value {valueToStore?.GetType()}");
                        }

                        foreach (var item in (ICollection)valueToStore)
                        {
                            newList.Add(item);
                        }

                        foreach (var item in (ICollection)value)
                        {
                            newList.Add(item);
                        }

                        valueToStore = newList as TValue;
                    }
                }
                else
                {
                    valueToStore = value;
                }

                // Turns the expiry choice into the absolute time passed to Akavache, with the
                // default minutes as its input.
                var expiryDate = cacheExpiryTime.GetTimeValue(_defaultCacheTime);

                switch (storageType)
                {
                    case CacheStorageType.InMemory:
                        await BlobCache.InMemory.InsertObject(keyValue, valueToStore, expiryDate);
                        break;
                    case CacheStorageType.Local:
                        await BlobCache.LocalMachine.InsertObject(keyValue,
                            valueToStore, expiryDate);
                        break;
                    case CacheStorageType.Secure:
                        await BlobCache.Secure.InsertObject(keyValue,
                            valueToStore, expiryDate);
                        break;
                    default:
                        await BlobCache.Secure.InsertObject(keyValue,
                            valueToStore, expiryDate);
                        break;
                }

                return true;
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
            catch (Exception e)
            {
                // Same recovery as in GetStoredObject: purge objects of TValue from every store,
                // log, and report false.
                await ClearFromCache<TValue>();
                LoggingManager.Current.SendError(e);
                return false;
            }
        }

        public async Task<bool> RemoveObject(CacheStorageType storageType, CacheStorageKeyType key, string uniqueKey = null)
        {
            try
            {
                // Invalidate removes only this one key from the chosen store; unlike reads and
                // writes, a failure here is logged but nothing is purged.
                var keyValue = $"{key}{uniqueKey}";
                switch (storageType)
                {
                    case CacheStorageType.InMemory:
                        await BlobCache.InMemory.Invalidate(keyValue);
                        break;
                    case CacheStorageType.Local:
                        await BlobCache.LocalMachine.Invalidate(keyValue);
                        break;
                    case CacheStorageType.Secure:
                        await BlobCache.Secure.Invalidate(keyValue);
                        break;
                    default:
                        await BlobCache.Secure.Invalidate(keyValue);
                        break;
                }
                return true;
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
            catch (Exception e)
            {
                LoggingManager.Current.SendError(e);
                return false;
            }
        }

        public async Task Vacuum()
        {
            // The stores are processed one after another; with no try here, an exception from one
            // store skips the stores after it and reaches the caller.
            await BlobCache.LocalMachine.Vacuum();
            await BlobCache.InMemory.Vacuum();
            await BlobCache.Secure.Vacuum();
        }

        public async Task ClearAll()
        {
            // Empties every entry of every type in all three stores, unlike ClearFromCache, which
            // targets a single type.
            await BlobCache.LocalMachine.InvalidateAll();
            await BlobCache.InMemory.InvalidateAll();
            await BlobCache.Secure.InvalidateAll();
        }

        public async Task ClearFromCache<T>()
        {
            // Removes only objects that were inserted as type T; entries of other types stay.
            await BlobCache.LocalMachine.InvalidateAllObjects<T>();
            await BlobCache.InMemory.InvalidateAllObjects<T>();
            await BlobCache.Secure.InvalidateAllObjects<T>();
        }

        public async Task Flush()
        {
            // Writes each store's pending data out, in the same order as the other all-store
            // methods.
            await BlobCache.LocalMachine.Flush();
            await BlobCache.InMemory.Flush();
            await BlobCache.Secure.Flush();
        }

        public bool Shutdown()
        {
            try
            {
                // Blocks until Akavache has shut its stores down; a failure is logged and reported
                // as false.
                BlobCache.Shutdown().GetAwaiter().GetResult();
                return true;
            }
            catch (Exception e)
            {
                LoggingManager.Current.SendError(e);
                return false;
            }
        }

        public async Task<bool> InsertObject<T>(CacheStorageType storageType, CacheStorageKeyType key, List<T> value,
            DateTimeOffset? dataExpiryDate = null, string uniqueKey = null)
        {
            try
            {
                var keyValue = $"{key}{uniqueKey}";
                // The stored list, when present, is extended in place with AddRange and written
                // back whole under the same key.
                var storedData = await GetStoredObject<List<T>>(storageType, key, uniqueKey);
                var fullList = storedData;
                if (fullList != null)
                {
                    fullList.AddRange(value);
                }
                else
                {
                    fullList = value;
                }

                switch (storageType)
                {
                    case CacheStorageType.Local:
                        await BlobCache.LocalMachine.InsertObject(keyValue, fullList,
                            dataExpiryDate ?? DateTimeOffset.Now.AddMinutes(_defaultCacheTime));
                        break;
                    case CacheStorageType.InMemory:
                        await BlobCache.InMemory.InsertObject(keyValue, fullList,
                            dataExpiryDate ?? DateTimeOffset.Now.AddMinutes(_defaultCacheTime));
                        break;
                    case CacheStorageType.Secure:
                        await BlobCache.Secure.InsertObject(keyValue, fullList,
                            dataExpiryDate ?? DateTimeOffset.Now.AddMinutes(_defaultCacheTime));
                        break;
                    default:
                        await BlobCache.Secure.InsertObject(keyValue, fullList,
                            dataExpiryDate ?? DateTimeOffset.Now.AddMinutes(_defaultCacheTime));
                        break;
                }

                return true;
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
            catch (Exception e)
            {
                // Purges cached objects of type T, the element type, from all three stores before
                // logging.
                await ClearFromCache<T>();
                LoggingManager.Current.SendError(e);
                return false;
            }
        }

        public IList CreateGenericList<TList>(TList list) where TList : ICollection
        {
            // Returns null for a null input or when TList is anything other than the ICollection
            // interface itself.
            if (list == null)
            {
                return null;
            }
            else if(typeof(TList) == typeof(ICollection)) { 
            // Single throws when the runtime type has no generic argument or more than one, as
            // with a non-generic collection or a dictionary, so only one-argument generic
            // collections get a list.
            var t = list.GetType().GetGenericArguments().Single();
            var genericListType = typeof(List<>).MakeGenericType(t);
            // The new list is empty; callers fill it.
            return (IList)Activator.CreateInstance(genericListType);
        }
        return null;
        }
    }
}
