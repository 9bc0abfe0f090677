/*
 * Intermediate stop with its location and schedule, listed in Flight.TechnicalStops.
 */
using ValdaDor.Mobile.Services.Models.Master;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.Air
{
    public class TechnicalStop
    {
        public MasterLocation Location { get; set; }
        public Schedule Schedule { get; set; }
    }
}
