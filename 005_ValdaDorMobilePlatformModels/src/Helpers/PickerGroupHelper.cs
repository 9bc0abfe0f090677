namespace ValdaDor.Mobile.Platform.Models.Helpers
{
    /// <summary>
    /// Works out the section a grouped picker files an item under.
    /// </summary>
    public static class PickerGroupHelper
    {
        /// <summary>
        /// The first letter of the text, upper-cased, e.g. "mr" gives "M". Text that is empty or
        /// starts with anything but a letter is filed under "#".
        /// </summary>
        public static string GetGroupingValue(string value)
        {
            var trimmed = value?.TrimStart() ?? "";
            if (trimmed.Length == 0 || !char.IsLetter(trimmed[0]))
                return "#";

            return char.ToUpperInvariant(trimmed[0]).ToString();
        }
    }
}
