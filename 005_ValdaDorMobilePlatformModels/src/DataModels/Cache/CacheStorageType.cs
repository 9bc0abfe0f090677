namespace ValdaDor.Mobile.Platform.Models.DataModels.Cache
{
    /// <summary>
    /// The data cache storage type
    /// </summary>
    public enum CacheStorageType
    {
        /// <summary>
        /// Store in memory, data will be lost
        /// <remarks>This will save the data in memory and should only be used for data that will be cleanedp after the app died.</remarks>
        /// </summary>
        InMemory,
        /// <summary>
        /// Store on the device
        /// <remarks>This will save the data using the secure storage platform IPLS.</remarks>
        /// </summary>
        Secure,

        /// <summary>
        /// Store on the device
        /// <remarks>This will save the data using Prism Storage Key which stores it in the app local.</remarks>
        /// </summary>
        Local
    }
}
