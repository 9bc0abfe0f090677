/*
 * A hotel sector with the same shape as CarSector: segment Guid, system id and an integer-keyed
 * string dictionary of discounts.
 */
using System;
using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure.Sectors
{
    public class HotelSector
    {   
        public Guid SegmentGuid { get; set; }
        public int SystemId { get; set; }
        public Dictionary<int, string> Discounts { get; set; }
    }
}
