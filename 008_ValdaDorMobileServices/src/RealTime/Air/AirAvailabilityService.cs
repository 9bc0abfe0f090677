/*
 * Manages one SignalR hub connection for air availability, keyed to a search session Guid. Connect
 * sets up the connection to the hub on ValdaDorDomain and registers three callbacks for system
 * counts, expected systems and flights pushed by the server. RequestFlights and
 * RequestMissedSavings send requests through SendRequest and await typed outcomes.
 * RecreateAvailability swaps the callbacks without touching the connection, and Disconnect closes
 * it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using ValdaDor.Mobile.Abstractions.RealTime;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Availability.Air;
using ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings;
using ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings.Request;
using ValdaDor.Mobile.Services.Models.Travel.Availability.System;
using ValdaDor.Mobile.Services.Models.Travel.Search.Air;
using ValdaDor.Mobile.Services.Models.Validation;
using ValdaDor.Shared.ServiceClient.Socket;
using ValdaDor.Mobile.Services.Configuration;

namespace ValdaDor.Mobile.Services.RealTime.Air
{
    public class AirAvailabilityService : RealTimeService, IAirAvailabilityService
    {
        private readonly ValdaDorServiceConfiguration _configuration;

        public AirAvailabilityService (ValdaDorServiceConfiguration configuration)
        {
            _configuration = configuration;
        }
        
        /// <summary>
        /// Tracks which session the open connection belongs to, so a Connect call for another
        /// session can be detected.
        /// </summary>
        private Guid CurrentSessionGuid { get; set; }

        public async Task Connect (Guid sessionGuid, Action<AvailabilitySystemCount> onReceiveSystemsCount,
            Action<AvailabilitySystems> onReceiveExpectedSystems, Action<AvailableFlights> onReceiveAvailableFlights)
        {
            // Reopens the connection when a different session arrives: if the connection is open
            // for session A and Connect(B) is called, it stops and clears the handlers, and the
            // check below then sets up B. Calling Connect(A) again while connected does nothing,
            // and its callbacks are ignored, so RecreateAvailability is the way to replace them.
            if (CurrentSessionGuid != sessionGuid && Connection?.State == HubConnectionState.Connected)
            {
                await Connection.StopAsync();
                ClearResponses();
            }

            // Also true on the first call, when Connection is null.
            if (Connection?.State != HubConnectionState.Connected)
            {
                // Stored before Setup so later calls compare against the session now being
                // connected.
                CurrentSessionGuid = sessionGuid;

                Setup(
                    domain: _configuration.ValdaDorDomain,
                    hubPath: TravelServiceConstants.AirAvailabilityHub(),
                    arguments: CurrentSessionGuid,
                    autoReconnect: false,
                    secured: false);

                // These names must match the hub's client method names exactly, or the pushed
                // messages never reach the callbacks.
                AddResponse<AvailabilitySystemCount>("ReceiveSystemsCount", onReceiveSystemsCount);
                AddResponse<AvailabilitySystems>("ReceiveExpectedSystems", onReceiveExpectedSystems);
                AddResponse<AvailableFlights>("ReceiveAvailableFlights", onReceiveAvailableFlights);

                await Connect();
            }
        }

        public void RecreateAvailability(Action<AvailabilitySystemCount> onReceiveSystemsCount, Action<AvailabilitySystems> onReceiveExpectedSystems, Action<AvailableFlights> onReceiveAvailableFlights)
        {
            // Re-registers the three handlers after ClearResponses, leaving the connection and
            // CurrentSessionGuid as they are.
            ClearResponses();
            AddResponse<AvailabilitySystemCount>("ReceiveSystemsCount", onReceiveSystemsCount);
            AddResponse<AvailabilitySystems>("ReceiveExpectedSystems", onReceiveExpectedSystems);
            AddResponse<AvailableFlights>("ReceiveAvailableFlights", onReceiveAvailableFlights);
        }

        public async Task<RequestOutcome<List<ValidationError>>> RequestFlights(FlightSearch message)
        {
            // Calls the hub method SendFlightRequest and returns any validation errors in the
            // outcome.
            RequestOutcome<List<ValidationError>> confirmation = await SendRequest<FlightSearch, RequestOutcome<List<ValidationError>>>("SendFlightRequest", message);

            return confirmation;
        }

        public async Task<RequestOutcome<MissedSavings>> RequestMissedSavings(MissedSavingsRequest message)
        {
            RequestOutcome<MissedSavings> confirmation = await SendRequest<MissedSavingsRequest, RequestOutcome<MissedSavings>>("SendMissedSavingsRequest", message);

            return confirmation;
        }

        /// <summary>
        /// Explicit interface member that forwards to the inherited Disconnect, leaving
        /// CurrentSessionGuid set.
        /// </summary>
        Task IAirAvailabilityService.Disconnect()
        {
            return Disconnect();
        }
    }
}
