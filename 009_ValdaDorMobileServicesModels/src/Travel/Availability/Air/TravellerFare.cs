/*
 * Wraps a single Traveller, which is explicitly null until assigned.
 */
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class TravellerFare
    {
        public Traveller Traveller { get; set; } = null;
    }
}
