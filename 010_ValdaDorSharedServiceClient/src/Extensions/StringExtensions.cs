using System;

namespace ValdaDor.Shared.ServiceClient.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Splits on a whole string separator, keeping empty entries (netstandard2.0 has no
        /// string.Split(string) overload).
        /// </summary>
        public static string[] Split(this string value, string separator)
        {
            return value.Split(new[] { separator }, StringSplitOptions.None);
        }
    }
}
