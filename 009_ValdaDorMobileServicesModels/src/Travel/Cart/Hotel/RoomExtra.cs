/*
 * An extra on a room, priced through Total. IsOptional and PerDay are flags, while PerTraveller is
 * an int rather than a flag. Quantity counts units.
 */
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Hotel
{
    public class RoomExtra
    {
        public int Id { get; set; }
        public int ItemNumber { get; set; }
        public string Name { get; set; }
        public Total Total { get; set; }
        public bool IsOptional { get; set; }
        public int PerTraveller { get; set; }
        public bool PerDay { get; set; }
        public string PartNumber { get; set; }
        public string SystemCode { get; set; }
        public int Quantity { get; set; }
    }
}
