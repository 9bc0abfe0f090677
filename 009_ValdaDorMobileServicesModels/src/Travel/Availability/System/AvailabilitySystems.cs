/*
 * Holds a list of travel systems and a separate total. TotalSystems is set on its own and is not
 * derived from Systems.Count here.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Availability.System
{
    public class AvailabilitySystems
    {
        public List<TravelSystem> Systems { get; set; }

        public int TotalSystems { get; set; }
    }
}
