using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.Helpers
{
    /// <summary>
    /// Reads values, such as colours, styles and platform sizes, from the application's resource
    /// dictionaries by key.
    /// </summary>
    public static class ResourceDictionaryHelper
    {
        /// <summary>
        /// Looks the key up in the application resources, merged dictionaries included. Returns
        /// default(T) when there is no application, the key is missing or the value is not a T.
        /// </summary>
        public static T GetResourceValue<T>(string key)
        {
            var resources = Application.Current?.Resources;
            if (resources != null && resources.TryGetValue(key, out var value) && value is T typedValue)
                return typedValue;

            return default(T);
        }
    }
}
