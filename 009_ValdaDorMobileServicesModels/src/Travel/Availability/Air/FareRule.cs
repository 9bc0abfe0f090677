/*
 * Text terms for a fare (mini rules, payment terms and airport terms), plus a flag for whether
 * card terms were accepted.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class FareRule
    {
        public string MiniRules { get; set; }
        public string PaymentTerms { get; set; }
        public string AirportTerms { get; set; }
        public bool AcceptedCardTerms { get; set; }
    }
}
