using System;
using System.Text.RegularExpressions;

namespace ValdaDor.Mobile.Extensions.Extensions
{
    /// <summary>
    /// Text clean-up helpers for values read from the services.
    /// </summary>
    public static class StringExtensions
    {
        private static readonly Regex Whitespace = new Regex(@"\s+");

        /// <summary>
        /// Replaces each run of white space with the replacement, e.g. "+27 82 555" with "" gives
        /// "+2782555".
        /// </summary>
        public static string ReplaceWhitespace(this string value, string replacement)
        {
            return Whitespace.Replace(value, replacement);
        }

        /// <summary>
        /// The text after the first start marker and before the next end marker; an empty start
        /// means from the beginning. Without the start marker the result is empty, and without
        /// the end marker it runs to the end: "Acme (ACM)" gives "Acme " for ("", "(") and "ACM"
        /// for ("(", ")").
        /// </summary>
        public static string SubstringBetween(this string value, string start, string end)
        {
            var startIndex = 0;
            if (!string.IsNullOrEmpty(start))
            {
                var found = value.IndexOf(start, StringComparison.Ordinal);
                if (found < 0)
                    return "";

                startIndex = found + start.Length;
            }

            var endIndex = string.IsNullOrEmpty(end) ? -1 : value.IndexOf(end, startIndex, StringComparison.Ordinal);
            return endIndex < 0 ? value.Substring(startIndex) : value.Substring(startIndex, endIndex - startIndex);
        }
    }
}
