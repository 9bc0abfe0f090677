/*
 * A car sector identified by segment Guid and system id. Its discounts are an integer-keyed
 * dictionary of strings that stays null unless set.
 */
using System;
using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure.Sectors
{
    public class CarSector
    {
        public Guid SegmentGuid { get; set; }
        public int SystemId { get; set; }
        public Dictionary<int, string> Discounts { get; set; }
    }
}
