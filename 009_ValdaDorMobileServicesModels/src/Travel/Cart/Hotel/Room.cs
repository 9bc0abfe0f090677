/*
 * One room of a hotel stay, with its rate, its price before and after discount, the travellers in
 * it and the extras added to it.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Hotel
{
    public class Room
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public OccupancyRate OccupancyRate { get; set; }
        public Total Total { get; set; }
        public DiscountedTotal DiscountedTotal { get; set; }
        public List<TravellerBase> Travellers { get; set; }
        public List<RoomExtra> Extras { get; set; }
    }
}
