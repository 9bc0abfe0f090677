/*
 * A leisure flight sector. It holds ids for the flight, its parent flight and its fare, plus class
 * code, fare basis, segment Guid, system and stage number. Unlike the car and hotel sectors, its
 * discounts are a list of TravellerDiscount entries rather than a dictionary.
 */
using System;
using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure.Sectors
{
    public class FlightSector
    {
        public int ParentFlightId { get; set; }
        public int FlightId { get; set; }
        public int FareId { get; set; }
        public string ClassCode { get; set; }
        public string FareBasis { get; set; }
        public Guid SegmentGuid { get; set; }
        public int SystemId { get; set; }
        public int StageNumber { get; set; }
        public List<TravellerDiscount> Discounts { get; set; }
    }
}
