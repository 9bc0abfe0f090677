using System;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Environment;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Helpers
{
    public static class SystemEnumConversion
    {
        /// <summary>
        /// Reads an environment key from the settings as the matching EnvironmentType member,
        /// ignoring case: a member name, or Development, Testing, Staging or Production (the
        /// words the App switch maps to Debug, Release, Uat and Live). Any other key throws.
        /// </summary>
        public static EnvironmentType StringToEnvironmentType(string value)
        {
            var index = Array.IndexOf(new[] { "development", "testing", "staging", "production" }, value.Trim().ToLowerInvariant());
            return index >= 0 ? (EnvironmentType)index : (EnvironmentType)Enum.Parse(typeof(EnvironmentType), value.Trim(), true);
        }
    }
}
