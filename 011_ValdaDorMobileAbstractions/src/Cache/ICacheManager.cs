using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;

namespace ValdaDor.Mobile.Abstractions.Cache
{
    /// <summary>
    /// Key-value cache with memory, disk and encrypted stores. Keys are a CacheStorageKeyType
    /// with an optional unique suffix.
    /// </summary>
    public interface ICacheManager
    {
        Task<TValue> GetStoredObject<TValue>(CacheStorageType storageType, CacheStorageKeyType key, string uniqueKey = null) where TValue : class;
        Task<bool> InsertObject<TValue>(CacheStorageType storageType, CacheStorageKeyType key, CacheStoreExpiryTimeType cacheExpiryTime, TValue value, string uniqueKey = null) where TValue : class;
        Task<bool> RemoveObject(CacheStorageType storageType, CacheStorageKeyType key, string uniqueKey = null);
        Task ClearAll();
        Task Flush();
    }
}
