/*
 * A hotel stay: the property, its Schedule of dates and duration, and the Rooms taken, each with
 * its own price and travellers.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Hotel
{
    public class Hotel
    {
        public int Id { get; set; }
        public int PropertyMappingId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Schedule Schedule { get; set; }
        public List<Room> Rooms { get; set; }
    }
}
