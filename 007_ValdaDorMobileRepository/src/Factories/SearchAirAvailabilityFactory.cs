/*
 * Turns the search screen's flight contexts and travellers into a service-side flight search
 * request and a parallel list of search options describing the same journey. CreateAirSearch maps
 * the travellers, then branches on flightType to build trips of legs, using mapTrip for the fields
 * every trip shares. It then calls mapAirTickets with the same flightType and contexts, which
 * follows the same branching to build the options. Return and one-way searches read only the first
 * context, while multi-city searches read every context in list order. The trips and options built
 * for one search share segment and sector GUIDs, which is how each option lines up with its trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Flight;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Services.Models.Travel.Search.Air;
using ServiceFlightConnectionType = ValdaDor.Mobile.Services.Models.Enums.FlightConnectionType;
using ServiceTicketType = ValdaDor.Mobile.Services.Models.Enums.TicketType;

namespace ValdaDor.Mobile.Repository.Factories
{
    public static class SearchAirAvailabilityFactory
    {
        /// <summary>
        /// Returns the request as Item1 and the options from mapAirTickets as Item2. Inside the
        /// Return/OneWay branch, the shape of the trips comes from the first context's
        /// FlightTypeSelector and TicketOption, not from flightType. If neither matches, for
        /// example when the selector value is null, Trips stays empty but SegmentGuid is still set.
        /// Any flightType other than Return, OneWay or MultiCity leaves Trips empty and never reads
        /// contexts.
        /// </summary>
        public static Tuple<FlightSearch, List<ITravelSearchOption>> CreateAirSearch(FlightType flightType, List<SearchFlightsContext> contexts, List<Traveller> travellers, Vendor preferredVendor)
        {
            // Each traveller becomes a service Traveller with the same identity and policy fields,
            // and its age category is converted by TravelEnumConversion. A null travellers list
            // makes Select throw ArgumentNullException before any trip is built.
            var flightSearch = new FlightSearch
            {
                Travellers = travellers.Select(t => new Services.Models.Shared.Traveller
                {
                    Id = t.Id,
                    AgeCategory = TravelEnumConversion.TravellerAgeTypeToService(t.AgeCategory),
                    EmailAddress = t.EmailAddress,
                    FirstName = t.FirstName,
                    LastName = t.LastName,
                    PolicyGroupId = t.PolicyGroupId,
                    PolicyGroupName = t.PolicyGroupName
                }).ToList(),
                Trips = new List<Trip>()
            };

            // The three inner checks are separate ifs, but their conditions cannot all hold at
            // once, so at most one adds trips. For example, flightType Return with a selector of
            // OneWay runs only the third block and yields one trip with one outbound leg.
            if (flightType == FlightType.Return || flightType == FlightType.OneWay)
            {
                // First() throws InvalidOperationException on an empty contexts list, so callers
                // must pass at least one context for these flight types.
                var firstContext = contexts.First();

                flightSearch.SegmentGuid = firstContext.SegmentGuid;

                // For a round trip on a single return ticket, one trip holds two legs. The second
                // leg is the first one mirrored: start and end locations are swapped, and it
                // departs on ReturnDate.
                if (firstContext.FlightTypeSelector.Value?.Type == FlightType.Return && firstContext.TicketOption.Value?.Type == TicketType.Return)
                {
                    // The primary SegmentGuid and SectorGuid identify this trip. TicketNumber
                    // comes from the context's TicketGroup, or is -1 when there is none.
                    var trip = mapTrip(firstContext, preferredVendor, firstContext.SegmentGuid, firstContext.SectorGuid);

                    // This assignment replaces whatever Flights list the trip held, so the legs
                    // below are the only ones it carries.
                    trip.Flights = new List<Leg>
                    {
                        new Leg
                        {
                            // With no cabin chosen, Id falls back to -1 and this first leg's
                            // Description to an empty string. A missing DepartureDate becomes
                            // DateTime.MinValue through GetValueOrDefault. A missing connection is
                            // sent as the service enum value 0.
                            Cabin = new Services.Models.Travel.Cart.Air.Cabin
                            {
                                Id = firstContext.CabinType.Value?.Id ?? -1,
                                Description = firstContext.CabinType.Value?.Description ?? ""
                            },
                            StartDate = firstContext.DepartureDate.Value.GetValueOrDefault(),
                            StartTime = "",
                            StartCountryCode = firstContext.StartingDestination.Value?.CountryCode,
                            StartLocationCode = firstContext.StartingDestination.Value?.Code,
                            StartLocationType = firstContext.StartingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(firstContext.StartingDestination.Value.Type) : null,
                            EndCountryCode = firstContext.EndingDestination.Value?.CountryCode,
                            EndLocationCode = firstContext.EndingDestination.Value?.Code,
                            EndLocationType = firstContext.EndingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(firstContext.EndingDestination.Value.Type) : null,
                            FlightConnection = (ServiceFlightConnectionType)(firstContext.FlightConnection.Value != null ? (int)TravelEnumConversion.FlightConnectionTypeToService(firstContext.FlightConnection.Value.Type) : 0)
                        },
                        new Leg
                        {
                            Cabin = new Services.Models.Travel.Cart.Air.Cabin
                            {
                                Id = firstContext.CabinType.Value?.Id ?? -1,
                                Description = firstContext.CabinType.Value?.Description
                            },
                            StartDate = firstContext.ReturnDate.Value.GetValueOrDefault(),
                            StartTime = "",
                            StartCountryCode = firstContext.EndingDestination.Value?.CountryCode,
                            StartLocationCode = firstContext.EndingDestination.Value?.Code,
                            StartLocationType = firstContext.EndingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(firstContext.EndingDestination.Value.Type) : null,
                            EndCountryCode = firstContext.StartingDestination.Value?.CountryCode,
                            EndLocationCode = firstContext.StartingDestination.Value?.Code,
                            EndLocationType = firstContext.StartingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(firstContext.StartingDestination.Value.Type) : null,
                            FlightConnection = (ServiceFlightConnectionType)(firstContext.FlightConnection.Value != null ? (int)TravelEnumConversion.FlightConnectionTypeToService(firstContext.FlightConnection.Value.Type) : 0)
                        }
                    };

                    // Adds the trip only after its legs are set, so the request never holds a trip
                    // without flights in this case.
                    flightSearch.Trips.Add(trip);
                }

                // A round trip booked as two one-way tickets becomes two trips of one leg each:
                // outbound under the primary GUIDs and inbound under the Additional GUIDs.
                if (firstContext.FlightTypeSelector.Value?.Type == FlightType.Return && firstContext.TicketOption.Value?.Type == TicketType.OneWay)
                {
                    // The outbound trip keeps the TicketNumber taken from TicketGroup, or -1 when
                    // there is none.
                    var trip = mapTrip(firstContext, preferredVendor, firstContext.SegmentGuid, firstContext.SectorGuid);

                    trip.Flights = new List<Leg>
                    {
                        new Leg
                        {
                            Cabin = new Services.Models.Travel.Cart.Air.Cabin
                            {
                                Id = firstContext.CabinType.Value?.Id ?? -1,
                                Description = firstContext.CabinType.Value?.Description
                            },
                            StartDate = firstContext.DepartureDate.Value.GetValueOrDefault(),
                            StartTime = "",
                            StartCountryCode = firstContext.StartingDestination.Value?.CountryCode,
                            StartLocationCode = firstContext.StartingDestination.Value?.Code,
                            StartLocationType = firstContext.StartingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(firstContext.StartingDestination.Value.Type) : null,
                            EndCountryCode = firstContext.EndingDestination.Value?.CountryCode,
                            EndLocationCode = firstContext.EndingDestination.Value?.Code,
                            EndLocationType = firstContext.EndingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(firstContext.EndingDestination.Value.Type) : null,
                            FlightConnection = (ServiceFlightConnectionType)(firstContext.FlightConnection.Value != null ? (int)TravelEnumConversion.FlightConnectionTypeToService(firstContext.FlightConnection.Value.Type) : 0)
                        }
                    };

                    // The outbound trip must be added before the trip variable is reassigned
                    // below. Otherwise the reference is lost and only the inbound trip would reach
                    // the request.
                    flightSearch.Trips.Add(trip);

                    // The inbound trip uses AdditionalSegmentGuid and AdditionalSectorGuid. These
                    // match the second option that mapAirTickets builds for this case.
                    trip = mapTrip(firstContext, preferredVendor, firstContext.AdditionalSegmentGuid, firstContext.AdditionalSectorGuid);
                    // Overrides the TicketGroup-derived number, so the inbound ticket is numbered
                    // 2 whatever group the context holds.
                    trip.TicketNumber = 2;
                    // The inbound leg runs from EndingDestination back to StartingDestination and
                    // departs on ReturnDate, or on DateTime.MinValue when no return date is set.
                    trip.Flights = new List<Leg>
                    {
                        new Leg
                        {
                            Cabin = new Services.Models.Travel.Cart.Air.Cabin
                            {
                                Id = firstContext.CabinType.Value?.Id ?? -1,
                                Description = firstContext.CabinType.Value?.Description
                            },
                            StartDate = firstContext.ReturnDate.Value.GetValueOrDefault(),
                            StartTime = "",
                            StartCountryCode = firstContext.EndingDestination.Value?.CountryCode,
                            StartLocationCode = firstContext.EndingDestination.Value?.Code,
                            StartLocationType = firstContext.EndingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(firstContext.EndingDestination.Value.Type) : null,
                            EndCountryCode = firstContext.StartingDestination.Value?.CountryCode,
                            EndLocationCode = firstContext.StartingDestination.Value?.Code,
                            EndLocationType = firstContext.StartingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(firstContext.StartingDestination.Value.Type) : null,
                            FlightConnection = (ServiceFlightConnectionType)(firstContext.FlightConnection.Value != null ? (int)TravelEnumConversion.FlightConnectionTypeToService(firstContext.FlightConnection.Value.Type) : 0)
                        }
                    };

                    flightSearch.Trips.Add(trip);
                }

                // A one-way selection yields one trip with one outbound leg. Any ReturnDate in the
                // context is ignored here.
                if (firstContext.FlightTypeSelector.Value?.Type == FlightType.OneWay)
                {
                    var trip = mapTrip(firstContext, preferredVendor, firstContext.SegmentGuid, firstContext.SectorGuid);

                    trip.Flights = new List<Leg>
                    {
                        new Leg
                        {
                            Cabin = new Services.Models.Travel.Cart.Air.Cabin
                            {
                                Id = firstContext.CabinType.Value?.Id ?? -1,
                                Description = firstContext.CabinType.Value?.Description
                            },
                            StartDate = firstContext.DepartureDate.Value.GetValueOrDefault(),
                            StartTime = "",
                            StartCountryCode = firstContext.StartingDestination.Value?.CountryCode,
                            StartLocationCode = firstContext.StartingDestination.Value?.Code,
                            StartLocationType = firstContext.StartingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(firstContext.StartingDestination.Value.Type) : null,
                            EndCountryCode = firstContext.EndingDestination.Value?.CountryCode,
                            EndLocationCode = firstContext.EndingDestination.Value?.Code,
                            EndLocationType = firstContext.EndingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(firstContext.EndingDestination.Value.Type) : null,
                            FlightConnection = (ServiceFlightConnectionType)(firstContext.FlightConnection.Value != null ? (int)TravelEnumConversion.FlightConnectionTypeToService(firstContext.FlightConnection.Value.Type) : 0)
                        }
                    };

                    flightSearch.Trips.Add(trip);
                }
            }

            // Multi-city builds a single trip with one leg per context, in list order. The
            // trip-level fields (GUIDs, ticket number, connection and ticket type) come only from
            // the first context.
            if (flightType == FlightType.MultiCity)
            {
                var firstContext = contexts.First();

                // Taking First() again means an empty contexts list throws here as well.
                flightSearch.SegmentGuid = firstContext.SegmentGuid;

                var trip = mapTrip(firstContext, preferredVendor, firstContext.SegmentGuid, firstContext.SectorGuid);

                // Unlike the trip-level fields, each leg takes its own context's cabin, departure
                // date, endpoints and connection type. For example, two contexts AAA→BBB and
                // BBB→CCC give legs AAA→BBB and BBB→CCC.
                foreach (var context in contexts)
                {
                    // Legs are appended to the Flights list the Trip was created with rather than
                    // assigned, so legs for every context end up on the same trip.
                    trip.Flights.Add(new Leg
                    {
                        Cabin = new Services.Models.Travel.Cart.Air.Cabin
                        {
                            Id = context.CabinType.Value?.Id ?? -1,
                            Description = context.CabinType.Value?.Description
                        },
                        StartDate = context.DepartureDate.Value.GetValueOrDefault(),
                        StartTime = "",
                        StartCountryCode = context.StartingDestination.Value?.CountryCode,
                        StartLocationCode = context.StartingDestination.Value?.Code,
                        StartLocationType = context.StartingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(context.StartingDestination.Value.Type) : null,
                        EndCountryCode = context.EndingDestination.Value?.CountryCode,
                        EndLocationCode = context.EndingDestination.Value?.Code,
                        EndLocationType = context.EndingDestination.Value != null ? TravelEnumConversion.LocationTypeToService(context.EndingDestination.Value.Type) : null,
                        FlightConnection = (ServiceFlightConnectionType)(context.FlightConnection.Value != null ? (int)TravelEnumConversion.FlightConnectionTypeToService(context.FlightConnection.Value.Type) : 0)
                    });
                }

                flightSearch.Trips.Add(trip);
            }

            // The options are built from the original inputs, not from the trips above, so both
            // methods must keep matching branch conditions for trips and options to line up.
            var tickets = mapAirTickets(flightType, contexts);
            return new Tuple<FlightSearch, List<ITravelSearchOption>>(flightSearch, tickets);
        }

        /// <summary>
        /// Fills the fields shared by all trips but leaves Flights for the caller to assign or
        /// extend. The GUIDs are parameters so that the inbound ticket of a two-ticket return can
        /// use the Additional GUIDs. A null preferredVendor gives a null PreferredVendor, and a
        /// missing ticket option is sent as the service ticket type value 1.
        /// </summary>
        private static Trip mapTrip(SearchFlightsContext context, Vendor preferredVendor, Guid segmentGuid, Guid sectorGuid)
        {
            return new Trip
            {
                FlightConnection = (ServiceFlightConnectionType)(context.FlightConnection.Value != null ? (int)TravelEnumConversion.FlightConnectionTypeToService(context.FlightConnection.Value.Type) : 0),
                PreferredVendor = preferredVendor == null ? null : new Services.Models.Travel.Shared.Vendor
                {
                    CompanyId = preferredVendor.CompanyId,
                    Name = preferredVendor.Name,
                    Code = preferredVendor.Code
                },
                SegmentGuid = segmentGuid,
                SectorGuid = sectorGuid,
                TicketNumber = context.TicketGroup.Value?.Id ?? -1,
                TicketType = (ServiceTicketType)(context.TicketOption.Value != null ? (int)TravelEnumConversion.TicketTypeToService(context.TicketOption.Value.Type) : 1)
            };
        }

        /// <summary>
        /// Mirrors the branching in CreateAirSearch. Return and one-way searches give one
        /// AirTicketSearchOption per ticket. Multi-city gives a single
        /// MultiCityAirTicketSearchOption that wraps one option per context. Any other flightType
        /// gives an empty list.
        /// </summary>
        private static List<ITravelSearchOption> mapAirTickets(FlightType flightType, List<SearchFlightsContext> contexts)
        {
            List<ITravelSearchOption> searchOptions = new List<ITravelSearchOption>();

            if (flightType == FlightType.Return || flightType == FlightType.OneWay)
            {
                var firstContext = contexts.First();
                // A single return ticket gives one option in group 1 whose route goes out and
                // back. For example, start AAA and end BBB give "AAA-BBB-AAA". A missing cabin or
                // location becomes a new empty object, and a missing departure date becomes the
                // current time.
                if (firstContext.FlightTypeSelector.Value?.Type == FlightType.Return && firstContext.TicketOption.Value?.Type == TicketType.Return)
                {
                    searchOptions.Add(new AirTicketSearchOption
                    {
                        SectorGuid = firstContext.SectorGuid,
                        SegmentGuid = firstContext.SegmentGuid,
                        CabinType = firstContext.CabinType.Value ?? new Cabin(),
                        DepartureDate = firstContext.DepartureDate.Value ?? DateTime.Now,
                        ReturnDate = firstContext.ReturnDate.Value,
                        StartingDestination = firstContext.StartingDestination.Value ?? new MasterLocation(),
                        EndingDestination = firstContext.EndingDestination.Value ?? new MasterLocation(),
                        FlightConnection = firstContext.FlightConnection.Value?.Type ?? FlightConnectionType.Direct,
                        TicketGroup = new TicketGroup
                        {
                            Id = 1,
                            DisplayValue = "Flight 1"
                        },
                        TicketType = firstContext.TicketOption.Value.Type,
                        Route = $"{firstContext.StartingDestination.Value?.Code}-{firstContext.EndingDestination.Value?.Code}-{firstContext.StartingDestination.Value?.Code}"
                    });
                }

                // Two one-way tickets give two options, in groups 1 and 2. Neither carries a
                // ReturnDate. For start AAA and end BBB, the routes are "AAA-BBB" and "BBB-AAA".
                if (firstContext.FlightTypeSelector.Value?.Type == FlightType.Return && firstContext.TicketOption.Value?.Type == TicketType.OneWay)
                {
                    searchOptions.Add(new AirTicketSearchOption
                    {
                        SectorGuid = firstContext.SectorGuid,
                        SegmentGuid = firstContext.SegmentGuid,
                        CabinType = firstContext.CabinType.Value ?? new Cabin(),
                        DepartureDate = firstContext.DepartureDate.Value ?? DateTime.Now,
                        ReturnDate = null,
                        StartingDestination = firstContext.StartingDestination.Value ?? new MasterLocation(),
                        EndingDestination = firstContext.EndingDestination.Value ?? new MasterLocation(),
                        FlightConnection = firstContext.FlightConnection.Value?.Type ?? FlightConnectionType.Direct,
                        TicketGroup = new TicketGroup
                        {
                            Id = 1,
                            DisplayValue = "Flight 1"
                        },
                        TicketType = firstContext.TicketOption.Value.Type,
                        Route = $"{firstContext.StartingDestination.Value?.Code}-{firstContext.EndingDestination.Value?.Code}"
                    });
                    // The inbound option swaps the endpoints and uses ReturnDate as its departure
                    // date, falling back to the current time. Its Additional GUIDs match the
                    // second trip built in CreateAirSearch.
                    searchOptions.Add(new AirTicketSearchOption
                    {
                        SectorGuid = firstContext.AdditionalSectorGuid,
                        SegmentGuid = firstContext.AdditionalSegmentGuid,
                        CabinType = firstContext.CabinType.Value ?? new Cabin(),
                        DepartureDate = firstContext.ReturnDate.Value ?? DateTime.Now,
                        ReturnDate = null,
                        StartingDestination = firstContext.EndingDestination.Value ?? new MasterLocation(),
                        EndingDestination = firstContext.StartingDestination.Value ?? new MasterLocation(),
                        FlightConnection = firstContext.FlightConnection.Value?.Type ?? FlightConnectionType.Direct,
                        TicketGroup = new TicketGroup
                        {
                            Id = 2,
                            DisplayValue = "Flight 2"
                        },
                        TicketType = firstContext.TicketOption.Value.Type,
                        Route = $"{firstContext.EndingDestination.Value?.Code}-{firstContext.StartingDestination.Value?.Code}"
                    });
                }

                // Unlike the two-ticket case, this option copies ReturnDate through unchanged, so
                // it can be non-null even though the ticket type is OneWay.
                if (firstContext.FlightTypeSelector.Value?.Type == FlightType.OneWay)
                {
                    // A one-way option is always marked TicketType.OneWay, whatever ticket option
                    // the context holds.
                    searchOptions.Add(new AirTicketSearchOption
                    {
                        SectorGuid = firstContext.SectorGuid,
                        SegmentGuid = firstContext.SegmentGuid,
                        CabinType = firstContext.CabinType.Value ?? new Cabin(),
                        DepartureDate = firstContext.DepartureDate.Value ?? DateTime.Now,
                        ReturnDate = firstContext.ReturnDate.Value,
                        StartingDestination = firstContext.StartingDestination.Value ?? new MasterLocation(),
                        EndingDestination = firstContext.EndingDestination.Value ?? new MasterLocation(),
                        FlightConnection = firstContext.FlightConnection.Value?.Type ?? FlightConnectionType.Direct,
                        TicketGroup = new TicketGroup
                        {
                            Id = 1,
                            DisplayValue = "Flight 1"
                        },
                        TicketType = TicketType.OneWay,
                        Route = $"{firstContext.StartingDestination.Value?.Code}-{firstContext.EndingDestination.Value?.Code}"
                    });
                }
            }

            // Returns early with a single wrapper option. The per-leg options built below are
            // nested inside it, not added to searchOptions.
            if (flightType == FlightType.MultiCity)
            {
                var firstContext = contexts.First();
                var lastContext = contexts.First();

                // When the first context has no departure date, DateTime.Now is used instead.
                var multiCityAirTicketSearchOption = new MultiCityAirTicketSearchOption
                {
                    SectorGuid = firstContext.SectorGuid,
                    SegmentGuid = firstContext.SegmentGuid,
                    DepartureDate = firstContext.DepartureDate.Value ?? DateTime.Now,
                    ReturnDate = lastContext.ReturnDate.Value,
                    TicketGroup = firstContext.TicketGroup.Value
                };

                // Builds the route from each context's start code followed by a dash, then appends
                // the last leg's end code. For example, AAA→BBB and BBB→CCC give "AAA-" + "BBB-" +
                // "CCC" = "AAA-BBB-CCC". Intermediate end codes are never read, so legs AAA→BBB
                // and DDD→EEE give "AAA-DDD-EEE".
                var route = "";
                foreach (var context in contexts)
                {
                    // Each nested option has no ReturnDate. A missing TicketGroup becomes a new
                    // empty group, and a missing ticket option defaults to OneWay. IsLastSearch
                    // starts false on every leg and is set on the final one afterwards.
                    multiCityAirTicketSearchOption.TicketSearchOption.Add(new AirTicketSearchOption
                    {
                        SectorGuid = context.SectorGuid,
                        SegmentGuid = context.SegmentGuid,
                        CabinType = context.CabinType.Value ?? new Cabin(),
                        DepartureDate = context.DepartureDate.Value ?? DateTime.Now,
                        ReturnDate = null,
                        StartingDestination = context.StartingDestination.Value ?? new MasterLocation(),
                        EndingDestination = context.EndingDestination.Value ?? new MasterLocation(),
                        FlightConnection = context.FlightConnection.Value?.Type ?? FlightConnectionType.Direct,
                        TicketGroup = context.TicketGroup.Value ?? new TicketGroup(),
                        TicketType = context.TicketOption.Value?.Type ?? TicketType.OneWay,
                        Route = $"{context.StartingDestination.Value?.Code}-{context.EndingDestination.Value?.Code}",
                        IsLastSearch = false
                    });
                    route += $"{context.StartingDestination.Value?.Code}-";
                }

                // Marks the option added for the last context as the last search. Last() only
                // succeeds when the list is non-empty, which holds here because First() above
                // already required a context.
                var lastTicketSearchOption = multiCityAirTicketSearchOption.TicketSearchOption.Last();
                lastTicketSearchOption.IsLastSearch = true;
                // EndingDestination is never null here because missing locations were replaced
                // with a new MasterLocation. A null Code appends nothing, so the route would end
                // in a dash.
                route += lastTicketSearchOption.EndingDestination.Code;

                multiCityAirTicketSearchOption.Route = route;
                // The wrapper carries the joined route and the first context's GUIDs, departure
                // date and ticket group.
                return new List<ITravelSearchOption>() { multiCityAirTicketSearchOption };
            }

            // Holds one or two options for Return/OneWay searches. It is empty for any other
            // flightType, and also when the first context's selector matches none of the three
            // cases.
            return searchOptions;
        }
    }
}
