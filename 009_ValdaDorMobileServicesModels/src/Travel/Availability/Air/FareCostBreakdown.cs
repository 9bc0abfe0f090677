/*
 * Cost breakdown for a fare, identified by Key, holding total and discounted amounts together with
 * their rules.
 */
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class FareCostBreakdown
    {
        /// <summary>
        /// FareCostBreakdownLink holds a Key of the same form, paired with a TravellerId.
        /// </summary>
        public string Key { get; set; }
        public Total TotalFare { get; set; }
        public DiscountedTotal DiscountedFare { get; set; }
        public FareBreakdownRule Rules { get; set; }
    }
}
