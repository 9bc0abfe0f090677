/*
 * Request for a missed-savings lookup, carrying sector and segment ids, locality, a fare info id,
 * ticket type, a quote flag and a list of classes.
 */
using System;
using System.Collections.Generic;

using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Travel.Availability.Air;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings.Request
{
    public class MissedSavingsRequest
    {
        public Guid SectorGuid { get; set; }
        public Guid SegmentGuid { get; set; }
        public Locality Locality { get; set; }
        public int FareInfoId { get; set; }
        public TicketType Type { get; set; }
        public bool IsQuote { get; set; }
        /// <summary>
        /// Starts as an empty list, so a request built without classes holds an empty list rather
        /// than null.
        /// </summary>
        public List<Class> Classes { get; set; } = new List<Class>();
    }
}
