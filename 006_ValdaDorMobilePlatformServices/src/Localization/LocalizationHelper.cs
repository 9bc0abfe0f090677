using System.Text;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.Services.Localization
{
    public static class LocalizationHelper
    {
        /// <summary>
        /// A missing key or a lookup failure yields the same fixed text; only exceptions are
        /// logged.
        /// </summary>
        public static string Localize(this LocalizationKey key)
        {
            try
            {
                // The enum member name is the resource key, so renaming a member breaks its
                // lookup.
                // Resource names that differ only in case (Ok, OK, ok) are stored once, so the
                // lookup ignores case.
                Localization.AppResource.ResourceManager.IgnoreCase = true;
                var translation = Localization.AppResource.ResourceManager.GetString(key.ToString());

                if (translation == null)
                return "Localization not Found";

                return translation;
            }
            catch (System.Exception ex)
            {
                LoggingManager.Current.SendError(ex);
                return "Localization not Found";
            }
        }
    }
}
