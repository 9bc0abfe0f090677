using System;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Environment;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Helpers
{
    public static class SystemEnumConversion
    {
        /// <summary>
        /// Reads an environment key from the settings, such as "Development", as the matching
        /// EnvironmentType member, ignoring case. A key that names no member throws.
        /// </summary>
        public static EnvironmentType StringToEnvironmentType(string value)
        {
            return (EnvironmentType)Enum.Parse(typeof(EnvironmentType), value.Trim(), true);
        }
    }
}
