/*
 * Declares the flight-booking operations in Platform types, covering hub connections, flight
 * search, missed savings, traveller, cabin and airport lookups, travel sessions, policy and
 * checkout. The two Connect methods take no arguments and return only ResultBase. Airports can be
 * read in three ways: all of them, the defaults, or filtered by text. Only the traveller, cabin,
 * airport, session and policy calls have counterparts in ITravelServiceClient.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Booking;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Flight;
using ValdaDor.Mobile.Platform.Models.DataModels.Policy;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Session;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using FlightType = ValdaDor.Mobile.Platform.Models.Enums.Flight.FlightType;
using Cabin = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air.Cabin;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Flight availability, booking hubs, traveller and airport searches, travel sessions,
    /// policies and booking requests.
    /// </summary>
    public interface ITravelRepository
    {
        Task<ResultBase> ConnectAirAvailability();
        Task<ResultBase> ConnectBookingHub();
        /// <summary>
        /// FlightType is the alias for the Platform Enums.Flight enum. The flight request takes a
        /// list of SearchFlightsContext, the travellers and a preferred Vendor, and yields
        /// ITravelSearchOption items.
        /// </summary>
        Task<Result<List<ITravelSearchOption>>> RequestFlights(FlightType flightType, List<SearchFlightsContext> contexts, List<ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.Traveller> travellers, Vendor preferredVendor);
        Task<Result<MissedSavings>> RequestAirMissedSavings(IAirSearchOption airItem);
        /// <summary>
        /// Cabin is the alias for the Travel.Cart.Air model, not a Travel.Shared type.
        /// </summary>
        Task<Result<List<Cabin>>> SearchCabins(string filter);
        Task<Result<List<ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.Traveller>>> SearchTravellers(string filter);
        Task<Result<List<MasterLocation>>> GetAllAirports();
        Task<Result<List<MasterLocation>>> GetDefaultAirports();
        Task<Result<List<MasterLocation>>> SearchAirports(string filter);
        Task<Result<TravelSession>> CreateTravelSession();
        Task<Result<PolicyGroup>> ApplyPolicy(int businessUnitId, List<ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.Traveller> travellers);
        /// <summary>
        /// Returns only ResultBase, so no booking data comes back through this signature.
        /// </summary>
        Task<ResultBase> SubmitCorporateBookingRequest(CheckoutTravelContext context);
    }
}
