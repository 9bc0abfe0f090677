/*
 * Contract for the real-time air availability connection: Connect with a session Guid and three
 * callbacks, send flight and missed-savings requests, then Disconnect. Connect returns only a
 * Task, so system counts, expected systems and available flights reach the caller through the
 * three callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Availability.Air;
using ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings;
using ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings.Request;
using ValdaDor.Mobile.Services.Models.Travel.Availability.System;
using ValdaDor.Mobile.Services.Models.Travel.Search.Air;
using ValdaDor.Mobile.Services.Models.Validation;

namespace ValdaDor.Mobile.Abstractions.RealTime
{
    /// <summary>
    /// Real-time connection to the air availability hub.
    /// </summary>
    public interface IAirAvailabilityService
    {
        Task Connect(Guid sessionGuid, Action<AvailabilitySystemCount> onReceiveSystemsCount, Action<AvailabilitySystems> onReceiveExpectedSystems, Action<AvailableFlights> onReceiveAvailableFlights);
        /// <summary>
        /// Takes the same three callbacks as Connect but no session Guid, and returns void.
        /// </summary>
        void RecreateAvailability(Action<AvailabilitySystemCount> onReceiveSystemsCount, Action<AvailabilitySystems> onReceiveExpectedSystems, Action<AvailableFlights> onReceiveAvailableFlights);
        /// <summary>
        /// The outcome carries a list of ValidationError rather than flights.
        /// </summary>
        Task<RequestOutcome<List<ValidationError>>> RequestFlights(FlightSearch message);
        Task<RequestOutcome<MissedSavings>> RequestMissedSavings(MissedSavingsRequest message);
        Task Disconnect();
    }
}
