/*
 * Two-letter string codes for each supported card brand, kept as constants rather than as an enum.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public static class CreditCardTypes
    {
        public const string AmericanExpress = "AX";
        public const string DinersClub = "DC";
        public const string MasterCard = "CA";
        public const string Visa = "VI";
        public const string AirPlus = "TP";
    }
}
