/*
 * Holds a list of travel systems and a separate total count. Neither property raises change
 * notifications.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.System
{
    public class AvailabilitySystems
    {
        private List<TravelSystem> _systems;
        private int _totalSystems;

        public AvailabilitySystems(List<TravelSystem> systems, int totalSystems)
        {
            // The constructor turns a null list into an empty one, but the Systems setter does
            // not. TotalSystems is kept as passed and is not tied to the list length, so new
            // AvailabilitySystems(null, 3) gives an empty list with TotalSystems 3.
            _systems = systems ?? new List<TravelSystem>();
            _totalSystems = totalSystems;
        }

        public List<TravelSystem> Systems
        {
            get => _systems;
            set => _systems = value;
        }

        public int TotalSystems
        {
            get => _totalSystems;
            set => _totalSystems = value;
        }
    }
}
