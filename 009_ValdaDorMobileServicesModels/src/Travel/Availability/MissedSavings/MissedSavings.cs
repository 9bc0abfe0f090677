/*
 * A missed-savings summary with flags, a total amount, a percentage, a currency and the list of
 * individual MissedSaving options.
 */
using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings
{
    public class MissedSavings
    {
        public bool Show { get; set; }

        public bool HasSavings { get; set; }

        public decimal Saving { get; set; }

        public decimal Percentage { get; set; }

        public string CurrencyCode { get; set; } = "";

        /// <summary>
        /// Options starts as an empty list, so having no options gives zero items when iterated
        /// unless the list is replaced with null.
        /// </summary>
        public List<MissedSaving> Options { get; set; } = new List<MissedSaving>();
    }
}
