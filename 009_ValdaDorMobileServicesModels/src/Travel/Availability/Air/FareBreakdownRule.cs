/*
 * Rules for one fare cost breakdown: whether it can be selected, the advance booking days and
 * breach flag, discount limits, and display messages.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class FareBreakdownRule
    {
        public bool CanSelect { get; set; }
        public int AdvancedBookingDays { get; set; }
        public bool AdvancedBookingDaysBreached { get; set; }
        /// <summary>
        /// The remaining and total discount limits are stored as given; nothing here checks
        /// remaining against total.
        /// </summary>
        public int DiscountRemainingLimit { get; set; }
        public int DiscountTotalLimit { get; set; }
        public string MessageDescription { get; set; }
        public string MessageNoDiscountReason { get; set; }
    }
}
