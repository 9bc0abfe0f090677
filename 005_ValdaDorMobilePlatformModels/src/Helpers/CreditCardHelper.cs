namespace ValdaDor.Mobile.Platform.Models.Helpers
{
    /// <summary>
    /// Reads the parts of a card expiry typed as "MM/yyyy" (the form CreditCardExpiryDateRule
    /// accepts and UserCreditCardContext fills). A part that is missing or not a number reads as 0.
    /// </summary>
    public static class CreditCardHelper
    {
        public static byte GetExpiryMonth(string fullExpiryDate)
        {
            return byte.TryParse(part(fullExpiryDate, 0), out var month) ? month : (byte)0;
        }

        public static short GetExpiryYear(string fullExpiryDate)
        {
            return short.TryParse(part(fullExpiryDate, 1), out var year) ? year : (short)0;
        }

        private static string part(string fullExpiryDate, int index)
        {
            var parts = (fullExpiryDate ?? "").Split('/');
            return parts.Length > index ? parts[index].Trim() : "";
        }
    }
}
