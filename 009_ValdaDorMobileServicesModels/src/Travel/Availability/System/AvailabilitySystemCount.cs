/*
 * Pairs one TravelSystem with an integer count of total responses recorded for it.
 */
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.System
{
    public class AvailabilitySystemCount
    {
        public TravelSystem System { get; set; }
        public int TotalResponses { get; set; }
    }
}
