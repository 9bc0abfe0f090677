/*
 * Baggage allowance as counts and weights for checked-in bags, hand baggage and sporting
 * equipment.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class Bag
    {
        /// <summary>
        /// These are plain ints with no unit stored, and an unset allowance reads as zero count and
        /// zero weight.
        /// </summary>
        public int CheckedInCount { get; set; }
        public int CheckedInWeight { get; set; }
        public int HandBaggageCount { get; set; }
        public int HandBaggageWeight { get; set; }
        public int SportingEquipmentCount { get; set; }
        public int SportingEquipmentWeight { get; set; }
    }
}
