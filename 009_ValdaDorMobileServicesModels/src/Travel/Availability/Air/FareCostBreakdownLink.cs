/*
 * Ties a traveller id to a FareCostBreakdown through its Key.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class FareCostBreakdownLink
    {
        public int TravellerId { get; set; }
        public string Key { get; set; }
    }
}
