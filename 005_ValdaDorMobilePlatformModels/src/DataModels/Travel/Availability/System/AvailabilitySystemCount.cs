/*
 * Pairs a travel system with a response count, using plain properties that raise no change
 * notification. The System starts as a new TravelSystem, and the count starts at zero.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.System
{
    public class AvailabilitySystemCount
    {
        private TravelSystem _system = new TravelSystem();
        private int _totalResponses = 0;

        public TravelSystem System
        {
            get => _system;
            set => _system = value;
        }

        public int TotalResponses
        {
            get => _totalResponses;
            set => _totalResponses = value;
        }
    }
}
