using System.Threading.Tasks;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Services.Cache
{
    /// <summary>
    /// Keeps the password of the encrypted cache in the device's secure storage, so the same
    /// password is found again on later starts.
    /// </summary>
    public class PlatformSecureStore
    {
        private const string CachePasswordKey = "ValdaDor.Mobile.Services.Cache.Password";

        /// <summary>
        /// Returns null when no password has been saved yet.
        /// </summary>
        public Task<string> RetrieveSecurePassword()
        {
            return SecureStorage.GetAsync(CachePasswordKey);
        }

        public Task SaveSecurePassword(string password)
        {
            return SecureStorage.SetAsync(CachePasswordKey, password);
        }
    }
}
