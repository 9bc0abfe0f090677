/*
 * Converts air-availability results from service models into platform data models for display, and
 * tracks when every booking system has finished reporting. Three callbacks share one per-system
 * counter. OnAvailabilitySystems registers each system at zero, OnAvailabilitySystemCount adds
 * that system's expected response count, and OnAvailableFlights maps one result, stores its
 * tickets through BookingManager.Current under the result's segment guid, and subtracts one. After
 * each result, checkIfComplete sends "AirAvail_Completed" through Xamarin.Forms MessagingCenter
 * once no counter is above zero. Mapping runs top-down: tickets, then legs, ancillaries and fares,
 * then each fare's flights and classes. Each of these is resolved by id, key or code from lookup
 * lists on the same AvailableFlights result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ValdaDor.Mobile.Abstractions.RealTime;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Services.StateManagers;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.Travel.Availability.Air;
using ValdaDor.Mobile.Services.Models.Travel.Availability.System;
using ValdaDor.Mobile.Services.Models.Travel.Shared;
using Aircraft = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.Aircraft;
using Ancillary = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.Ancillary;
using Bag = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.Bag;
using Cabin = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.Cabin;
using Class = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.Class;
using DiscountedTotal = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.DiscountedTotal;
using Fare = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.Fare;
using FareBreakdownRule = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.FareBreakdownRule;
using FareRule = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.FareRule;
using Flight = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.Flight;
using FlightRule = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.FlightRule;
using Leg = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.Leg;
using MasterLocation = ValdaDor.Mobile.Platform.Models.DataModels.Search.MasterLocation;
using ParentFlight = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.ParentFlight;
using Schedule = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.Schedule;
using Settlement = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.Settlement;
using TicketOption = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.TicketOption;
using Total = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.Total;
using Vendor = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.Vendor;
using ServiceAncillary = ValdaDor.Mobile.Services.Models.Travel.Availability.Air.Ancillary;
using ServiceClass = ValdaDor.Mobile.Services.Models.Travel.Availability.Air.Class;
using ServiceFare = ValdaDor.Mobile.Services.Models.Travel.Availability.Air.Fare;
using ServiceFlight = ValdaDor.Mobile.Services.Models.Travel.Availability.Air.Flight;
using ServiceParentFlight = ValdaDor.Mobile.Services.Models.Travel.Availability.Air.ParentFlight;
using ServiceTicket = ValdaDor.Mobile.Services.Models.Travel.Availability.Air.TicketOption;

namespace ValdaDor.Mobile.Platform.Services.Observers
{
    /// <summary>
    /// Holds no mapped data between calls. Mapped tickets are handed to BookingManager.Current, and
    /// the only state kept here is the per-system response counter.
    /// </summary>
    public class AirAvailabilityResultHandler
    {
        /// <summary>
        /// Kept only so that DisconnectAirAvailabilityService and OnAvailabilitySystems can call
        /// Disconnect on it. No mapping code reads from it.
        /// </summary>
        private readonly IAirAvailabilityService _airAvailabilityService;
        
        
        /// <summary>
        /// Maps a system id to the number of responses still expected from it. A value of zero or
        /// below counts as finished for checkIfComplete. The value can go negative if results
        /// arrive before or beyond the announced count.
        /// </summary>
        private ConcurrentDictionary<int, int> _systemsProcessing = new ConcurrentDictionary<int, int>();

        /// <summary>
        /// Takes the availability service that the result callbacks belong to, so the handler can
        /// disconnect from it.
        /// </summary>
        public AirAvailabilityResultHandler(IAirAvailabilityService airAvailabilityService)
        {
            _airAvailabilityService = airAvailabilityService;
        }

        /// <summary>
        /// Builds one display flight from a service flight. It copies schedule, locations, carrier
        /// and rules, and sets the two border flags that mapFlights worked out from the flight's
        /// position in the fare. When mapFlights passes a fare-level mappedClass, that class wins
        /// over the flight's own serviceClass. When neither is given, mapServiceClass returns null
        /// and the flight has no class. serviceFlight.Rules is enumerated without a null check,
        /// while a null TechnicalStops list becomes an empty collection. A stop with no schedule
        /// gets a zero duration and default dates.
        /// </summary>
        private Flight mapServiceFlight(ServiceFlight serviceFlight, ServiceParentFlight serviceParentFlight, ServiceClass serviceClass, Class mappedClass, bool hasTopBorder, bool hasFareFlightBorder)
        {

            var flight = new Flight
            {
                Id = serviceFlight.Id,
                Aircraft = new Aircraft
                {
                    Name = serviceFlight.Aircraft.Name,
                    Type = serviceFlight.Aircraft.Type
                },
                Carrier = new Vendor
                {
                    CompanyId = serviceFlight.Carrier.CompanyId,
                    Code = serviceFlight.Carrier.Code,
                    Name = serviceFlight.Carrier.Name,
                    Logo = TravelServiceConstants.AirTaleLogoUrl(serviceFlight.Carrier.Code)
                },
                FlightNumber = serviceFlight.FlightNumber,
                Schedule = new Platform.Models.DataModels.Travel.Shared.Schedule
                {
                    StartDate = serviceFlight.Schedule.StartDate,
                    EndDate = serviceFlight.Schedule.EndDate,
                    Duration = serviceFlight.Schedule.Duration
                },
                StartLocation = new ValdaDor.Mobile.Platform.Models.DataModels.Search.MasterLocation
                {
                    Name = serviceFlight.StartLocation.Name,
                    City = serviceFlight.StartLocation.City,
                    Code = serviceFlight.StartLocation.Code,
                    Country = serviceFlight.StartLocation.Country,
                    CountryCode = serviceFlight.StartLocation.CountryCode
                },
                EndLocation = new ValdaDor.Mobile.Platform.Models.DataModels.Search.MasterLocation
                {
                    Name = serviceFlight.EndLocation.Name,
                    City = serviceFlight.EndLocation.City,
                    Code = serviceFlight.EndLocation.Code,
                    Country = serviceFlight.EndLocation.Country,
                    CountryCode = serviceFlight.EndLocation.CountryCode
                },
                FullFlightNumber = serviceFlight.FullFlightNumber,
                MealsIncluded = TravelEnumConversion.MealIncludedTypeToData(serviceFlight.MealsIncluded),
                SettlementMode = new Settlement { Mode = serviceFlight.SettlementMode.Mode, Description = serviceFlight.SettlementMode.Description },
                StageNumber = serviceFlight.StageNumber,
                CheckInTerminal = serviceFlight.CheckInTerminal,
                HasTechnicalStops = serviceFlight.HasTechnicalStops,
                IsOvernightFlight = serviceFlight.IsOvernightFlight,
                Route = serviceFlight.Route,
                Layover = serviceFlight.Layover,
                HasLayover = serviceFlight.Layover > TimeSpan.Zero,
                Class = mappedClass ?? this.mapServiceClass(serviceClass),
                Rules = new System.Collections.ObjectModel.ObservableCollection<FlightRule>(serviceFlight.Rules.Select(x => new FlightRule
                {
                    Reason = x.Reason,
                    Subject = x.Subject,
                    CanBook = x.CanBook
                }).ToList()),
                TechnicalStops = new System.Collections.ObjectModel.ObservableCollection<Platform.Models.DataModels.Travel.Availability.Air.TechnicalStop>(
                    serviceFlight.TechnicalStops?.Select(technicalStop => new Platform.Models.DataModels.Travel.Availability.Air.TechnicalStop
                {
                    Location = new MasterLocation
                    {
                        City = technicalStop.Location.City,
                        Code = technicalStop.Location.Code,
                        Country = technicalStop.Location.Country,
                        Name = technicalStop.Location.Name,
                        CountryCode = technicalStop.Location.CountryCode
                    },
                    Schedule = new Schedule
                    {
                        Duration = technicalStop.Schedule?.Duration ?? TimeSpan.Zero,
                        EndDate = technicalStop.Schedule?.EndDate ?? default,
                        StartDate = technicalStop.Schedule?.StartDate ?? default
                    }
                }) ?? Array.Empty<Platform.Models.DataModels.Travel.Availability.Air.TechnicalStop>()),

                ParentFlight = serviceParentFlight == null
                    ? null
                    : new ParentFlight
                    {
                        Id = serviceParentFlight.Id
                    },
                ShowTopBorder = hasTopBorder,
                ShowFareBorder = hasFareFlightBorder
            };
            // The ParentFlight set above carries only the id. When mapFlights found no matching
            // parent, FirstOrDefault gave null, so ParentFlight is null.
            return flight;
        }

        /// <summary>
        /// Returns null for a null input, which is how a flight whose link has no class id ends up
        /// with no class. Each Show* flag in ClassRules is true only when the matching text is
        /// neither null nor empty, so a rule with an allowed flag but no text stays hidden.
        /// </summary>
        private Class mapServiceClass(ServiceClass serviceClass)
        {
            if (serviceClass == null) return null;
            // Cabin, Rules and BagAllowance are read without null checks, so the service class
            // must carry all three.
            return new Class
            {
                Cabin = new Cabin
                {
                    Code = serviceClass.Cabin.Description,
                    Description = serviceClass.Cabin.Description,
                    Id = serviceClass.Cabin.Id
                },
                FareBasisCode = serviceClass.FareBasisCode,
                Code = serviceClass.Code,
                Description = serviceClass.Description,
                ShortDescription = serviceClass.ShortDescription,
                Id = serviceClass.Id,
                Rules = new Platform.Models.DataModels.Travel.Availability.Air.ClassRules
                {
                    CancellationAllowed = serviceClass.Rules.CancellationAllowed,
                    CancellationText = serviceClass.Rules.CancellationText,
                    ShowCancellation = !string.IsNullOrEmpty(serviceClass.Rules.CancellationText),
                    NoRules = serviceClass.Rules.NoRules,
                    RefundAllowed = serviceClass.Rules.RefundAllowed,
                    RefundText = serviceClass.Rules.RefundText,
                    ShowRefund = !string.IsNullOrEmpty(serviceClass.Rules.RefundText),
                    RevalidationAllowed = serviceClass.Rules.RevalidationAllowed,
                    RevalidationText = serviceClass.Rules.RevalidationText,
                    ShowRevalidation = !string.IsNullOrEmpty(serviceClass.Rules.RevalidationText),
                    ChangeItineraryAllowed = serviceClass.Rules.ChangeItineraryAllowed,
                    CancelPenaltyFeeApply = serviceClass.Rules.CancelPenaltyFeeApply,
                    CancelPenaltyFeeText = serviceClass.Rules.CancelPenaltyFeeText,
                    ShowCancellationPenalty =
                        !string.IsNullOrEmpty(serviceClass.Rules.CancelPenaltyFeeText),
                    ChangePenaltyFeeApply = serviceClass.Rules.ChangePenaltyFeeApply,
                    ChangePenaltyFeeText = serviceClass.Rules.ChangePenaltyFeeText,
                    ShowChangePenalty = !string.IsNullOrEmpty(serviceClass.Rules.ChangePenaltyFeeText)
                },
                BagAllowance = new Bag
                {
                    CheckedInCount = serviceClass.BagAllowance.CheckedInCount
                },
                InPolicy = serviceClass.InPolicy,
                OutOfPolicyReason = serviceClass.OutOfPolicyReason
            };
        }
        
        /// <summary>
        /// Maps one fare. A null Rules object becomes empty strings and a false card-terms flag,
        /// and a null TravellerFares list becomes an empty collection. Each traveller fare gets
        /// only the breakdowns from availableFlights.FareCostBreakdowns whose Key is paired with
        /// that traveller's id in linkFareCostBreakdowns. For example, with links {Key A, traveller
        /// 5} and {Key B, traveller 6}, traveller 5 receives breakdown A only. Breakdowns keep the
        /// order of the result's list, not the link order.
        /// </summary>
        private Fare mapServiceFare(ServiceFare serviceFare, List<FareCostBreakdownLink> linkFareCostBreakdowns, AvailableFlights availableFlights)
        {
            var fare = new Fare
            {
                Id = serviceFare.Id,
                Rules = new FareRule
                {
                    AirportTerms = serviceFare.Rules?.AirportTerms ?? "",
                    MiniRules = serviceFare.Rules?.MiniRules ?? "",
                    PaymentTerms = serviceFare.Rules?.PaymentTerms ?? "",
                    AcceptedCardTerms = serviceFare.Rules?.AcceptedCardTerms ?? false
                },
                TotalFare = new Total
                {
                    CurrencyCode = serviceFare.TotalFare.CurrencyCode,
                    Tax = serviceFare.TotalFare.Tax,
                    TotalExcl = serviceFare.TotalFare.TotalExcl,
                    TotalIncl = serviceFare.TotalFare.TotalIncl
                },
                DiscountedFare = 
                            serviceFare.DiscountedFare == null
                            ? null
                            : new DiscountedTotal
                            {
                                CurrencyCode = serviceFare.DiscountedFare.CurrencyCode,
                                Tax = serviceFare.DiscountedFare.Tax,
                                TotalExcl = serviceFare.DiscountedFare.TotalExcl,
                                TotalIncl = serviceFare.DiscountedFare.TotalIncl
                            },
                InPolicy = serviceFare.InPolicy,
                TopPick = serviceFare.TopPick,
                LastSeatAvailability = serviceFare.LastSeatAvailability,
                OutOfPolicyReason = serviceFare.OutOfPolicyReason,
                TravellerFares = new System.Collections.ObjectModel.ObservableCollection<
                    ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.TravellerFare>(
                    serviceFare.TravellerFares?.Select(x =>
                        new ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.TravellerFare
                        {
                            Traveller = new ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.Traveller
                            {
                                Id = x.Traveller.Id,
                                Group = PickerGroupHelper.GetGroupingValue(x.Traveller.FirstName),
                                DisplayValue = x.Traveller.FirstName + " " + x.Traveller.LastName,
                                SecondDisplayValue = x.Traveller.EmailAddress,
                                HasSecondDisplayValue = true,
                                ThirdDisplayValue = x.Traveller.PolicyGroupName,
                                HasThirdDisplayValue = true,
                                AgeCategory = TravelEnumConversion.TravellerAgeTypeToData(
                                    x.Traveller.AgeCategory),
                                EmailAddress = x.Traveller.EmailAddress,
                                FirstName = x.Traveller.FirstName,
                                LastName = x.Traveller.LastName,
                                PolicyGroupId = x.Traveller.PolicyGroupId,
                                PolicyGroupName = x.Traveller.PolicyGroupName
                            },
                            FareCostBreakdowns = new System.Collections.ObjectModel.ObservableCollection<
                                ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.FareCostBreakdown>(
                            availableFlights.FareCostBreakdowns.Where(
                                    f => linkFareCostBreakdowns.Any(y => y.Key == f.Key && x.Traveller.Id == y.TravellerId)).ToList()
                                .Select(breakdown =>
                                {
                                    // The breakdown is built in steps, and each nested part that
                                    // may be missing is handled on its own. TotalFare is always
                                    // copied. DiscountedFare and Rules stay null when the source
                                    // has none.
                                    var fareCostBreakdown =
                                        new ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.
                                                FareCostBreakdown
                                            {
                                                Key = breakdown.Key
                                            };
                                    fareCostBreakdown.TotalFare =
                                        new ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.Total
                                        {
                                            CurrencyCode = breakdown.TotalFare.CurrencyCode,
                                            Tax = breakdown.TotalFare.Tax,
                                            TotalExcl = breakdown.TotalFare.TotalExcl,
                                            TotalIncl = breakdown.TotalFare.TotalIncl
                                        };
                                    fareCostBreakdown.DiscountedFare =
                                        breakdown.DiscountedFare == null
                                            ? null
                                            : new DiscountedTotal
                                            {
                                                CurrencyCode = breakdown.DiscountedFare.CurrencyCode,
                                                Tax = breakdown.DiscountedFare.Tax,
                                                TotalExcl = breakdown.DiscountedFare.TotalExcl,
                                                TotalIncl = breakdown.DiscountedFare.TotalIncl
                                            };
                                    fareCostBreakdown.Rules = breakdown.Rules == null
                                        ? null
                                        : new FareBreakdownRule
                                        {
                                            CanSelect = breakdown.Rules.CanSelect,
                                            MessageDescription = breakdown.Rules.MessageDescription,
                                            AdvancedBookingDays = breakdown.Rules.AdvancedBookingDays,
                                            DiscountRemainingLimit = breakdown.Rules.DiscountRemainingLimit,
                                            DiscountTotalLimit = breakdown.Rules.DiscountTotalLimit,
                                            AdvancedBookingDaysBreached = breakdown.Rules.AdvancedBookingDaysBreached,
                                            MessageNoDiscountReason = breakdown.Rules.MessageNoDiscountReason
                                        };

                                    // The lambda returns one mapped breakdown per matched source
                                    // breakdown. A key linked twice to the same traveller still
                                    // yields one copy, because the filter runs over the breakdown
                                    // list and not over the links.
                                    return fareCostBreakdown;
                                }))
                        }) ?? Array.Empty<ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.TravellerFare>())
            };
            return fare;
        }

        /// <summary>
        /// Keeps the result's ancillaries whose Code appears in the ticket's ancillary links. A
        /// null Ancillaries list gives an empty collection. Duplicate codes in the links add
        /// nothing extra, while duplicate ancillaries in the result each appear.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<Ancillary> mapAncilleries(AvailableFlights availableFlights, List<AncillaryLink> ancillaryLinks)
        {
            // The Where is deferred, so the filter runs when the ObservableCollection constructor
            // enumerates it below.
            var ancilleries = availableFlights.Ancillaries?.Where(x => ancillaryLinks.Any(y => y.Code == x.Code)) ?? new List<ServiceAncillary>();
            return new System.Collections.ObjectModel.ObservableCollection<Ancillary>(
                ancilleries.Select(ancillary => new Ancillary
                {
                    Code = ancillary.Code,
                    Name = ancillary.Name,
                    Total = new Total
                    {
                        Tax = ancillary.Total.Tax,
                        TotalExcl = ancillary.Total.TotalExcl,
                        TotalIncl = ancillary.Total.TotalIncl,
                        CurrencyCode = ancillary.Total.CurrencyCode
                    }
                }));
        }

        /// <summary>
        /// Produces fares in the order of fareLinks, each with its own flights. When a link has a
        /// ClassId above zero, that one class is mapped once and the same instance is shared by
        /// every flight of the fare. Otherwise each flight resolves its class from its own flight
        /// link.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<Fare> mapFares(AvailableFlights availableFlights, ServiceTicket currentTicket, List<FareLink> fareLinks)
        {
            var fares = new System.Collections.ObjectModel.ObservableCollection<Fare>();
            foreach (var link in fareLinks)
            {
                // First throws InvalidOperationException when no fare has the linked id, and that
                // ends mapping of the whole result.
                var fare = availableFlights.Fares.First(x => x.Id == link.Id);
                // Passes the link's own breakdown pairs, so each fare's traveller breakdowns come
                // only from the keys linked to that fare.
                Fare mappedFare = this.mapServiceFare(fare, link.FareCostBreakdowns, availableFlights);

                if (link.ClassId > 0)
                {
                    var @class = availableFlights.Classes.First(x => x.Id == link.ClassId);
                    var mappedClass = mapServiceClass(@class);
                    mappedFare.Flights = this.mapFlights(availableFlights, link, mappedClass);
                }
                else
                {
                    mappedFare.Flights = this.mapFlights(availableFlights, link, null);
                }
                fares.Add(mappedFare);
            }
            return fares;
        }

        /// <summary>
        /// Maps the flights of one fare in link order and sets border flags from each flight's
        /// position. The top border is off for the first flight and for any flight with a positive
        /// layover. The fare border is on for every flight except the last. For example, with three
        /// flights where the second has a two-hour layover: flight 1 has no top border and a fare
        /// border, flight 2 has no top border and a fare border, and flight 3 has a top border and
        /// no fare border.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<Flight> mapFlights(AvailableFlights availableFlights, FareLink link, Class mappedClass)
        {
            var mappedFlights = new System.Collections.ObjectModel.ObservableCollection<Flight>();
            // The zero-based position of the current flight. It is compared with 0 for the first
            // flight and with Count - 1 for the last.
            int counter = 0;
            // Is set to false only on the last iteration, so it needs no reset inside the loop.
            bool addBottomBorder = true;
            foreach (FlightLink flightLink in link.Flights)
            {
                var hasTopBorder = true;
                // First throws when the flight id is not in the result. The parent lookup below
                // uses FirstOrDefault, so a missing parent only leaves ParentFlight null.
                var flight = availableFlights.Flights.First(x => x.Id == flightLink.Id);
                var parentFlight = availableFlights.ParentFlights.FirstOrDefault(x => x.Id == flightLink.ParentFlightId);
                if (counter == 0)
                {
                    hasTopBorder = false;
                }

                if (flight.Layover > TimeSpan.Zero)
                {
                    hasTopBorder = false;
                }

                if (counter == link.Flights.Count - 1)
                {
                    addBottomBorder = false;
                }

                // The per-flight class is looked up only when the flight link names one. It is
                // ignored inside mapServiceFlight whenever a fare-level mappedClass was passed in.
                ServiceClass @class = null;
                if (flightLink.ClassId > 0)
                {
                    @class = availableFlights.Classes.First(x => x.Id == flightLink.ClassId);
                }
                var mappedFlight = mapServiceFlight(flight, parentFlight, @class, mappedClass, hasTopBorder, addBottomBorder);
                mappedFlights.Add(mappedFlight);
                counter++;
            }

            return mappedFlights;
        }

        /// <summary>
        /// Looks up the ticket's cheapest fare by id and copies its TotalFare into a new platform
        /// Total. First throws if the id is missing.
        /// </summary>
        Total mapCheapestFare(AvailableFlights availableFlights, int fareId)
        {
            var fare = availableFlights.Fares.First(x => x.Id == fareId);
            return new Total
            {
                CurrencyCode = fare.TotalFare.CurrencyCode,
                Tax = fare.TotalFare.Tax,
                TotalExcl = fare.TotalFare.TotalExcl,
                TotalIncl = fare.TotalFare.TotalIncl
            };
        }


        /// <summary>
        /// Uses the same fare lookup as mapCheapestFare. It returns the discounted total instead,
        /// which may be absent.
        /// </summary>
        DiscountedTotal mapCheapestDiscountedFare(AvailableFlights availableFlights, int fareId)
        {
            var fare = availableFlights.Fares.First(x => x.Id == fareId);
            // Without a discounted price the ticket carries null rather than a zero total.
            return fare.DiscountedFare == null
                ? null
                : new DiscountedTotal
                {
                    CurrencyCode = fare.DiscountedFare.CurrencyCode,
                    Tax = fare.DiscountedFare.Tax,
                    TotalExcl = fare.DiscountedFare.TotalExcl,
                    TotalIncl = fare.DiscountedFare.TotalIncl
                };
        }

        /// <summary>
        /// Keeps the result legs whose FlightId matches an id in the ticket's leg links and sorts
        /// them by start date. With a nullable start date, a leg without one sorts first. Missing
        /// schedule values become the default DateTime and a zero duration.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<Leg> mapLegs(AvailableFlights availableFlights, List<LegLink> legLinks)
        {
            // ToList fixes the sorted order before mapping, so the collection index matches
            // departure order. mapTicketOptions relies on this when it treats the first leg as the
            // leg with no connecting line.
            var orderedLegs = availableFlights.Legs.Where(x => legLinks.Any(y => y.Id == x.FlightId)).OrderBy(x => x.Schedule.StartDate).ToList();

            return new System.Collections.ObjectModel.ObservableCollection<Leg>(
                orderedLegs.Select(l => new Leg
                {
                    FlightId = l.FlightId,
                    Carrier = new Vendor
                    {
                        CompanyId = l.Carrier.CompanyId,
                        Code = l.Carrier.Code,
                        Name = l.Carrier.Name,
                        Logo = TravelServiceConstants.AirTaleLogoUrl(l.Carrier.Code)
                    },
                    Schedule = new Schedule
                    {
                        StartDate = l.Schedule.StartDate.GetValueOrDefault(),
                        EndDate = l.Schedule.EndDate.GetValueOrDefault(),
                        Duration = l.Schedule.Duration ?? TimeSpan.Zero
                    },
                    FlightNumber = l.FlightNumber,
                    StartLocation = new ValdaDor.Mobile.Platform.Models.DataModels.Search.MasterLocation
                    {
                        Name = l.StartLocation.Name,
                        City = l.StartLocation.City,
                        Code = l.StartLocation.Code,
                        Country = l.StartLocation.Country,
                        CountryCode = l.StartLocation.CountryCode
                    },
                    EndLocation = new ValdaDor.Mobile.Platform.Models.DataModels.Search.MasterLocation
                    {
                        Name = l.EndLocation.Name,
                        City = l.EndLocation.City,
                        Code = l.EndLocation.Code,
                        Country = l.EndLocation.Country,
                        CountryCode = l.EndLocation.CountryCode
                    },
                    HasConnections = l.HasConnections,
                    NumberOfStops = l.NumberOfStops,
                    TotalLayover = l.TotalLayover,
                    TotalDuration = l.TotalDuration
                }).ToList());
        }

        /// <summary>
        /// Builds one TicketOption per service ticket. Locality, connection type, flight type,
        /// vendor, guids and system are taken from the whole result and repeated on every ticket.
        /// Tickets whose mapped fare list is empty are dropped, so the returned list can be shorter
        /// than serviceTickets or empty.
        /// </summary>
        List<TicketOption> mapTicketOptions(AvailableFlights availableFlights, List<ServiceTicket> serviceTickets)
        {
            var tickets = new List<TicketOption>();
            foreach (var serviceTicket in serviceTickets)
            {
                // All of the ticket's mapping runs inside this initializer, so a failed lookup in
                // any part stops the whole result rather than skipping just this ticket.
                var ticket = new TicketOption
                {
                    Locality = TravelEnumConversion.LocalityToData(availableFlights.Locality),
                    ConnectionType = TravelEnumConversion.FlightConnectionTypeToData(availableFlights.ConnectionType),
                    FlightType = TravelEnumConversion.TicketTypeToData(availableFlights.FlightType),
                    PreferredVendor = availableFlights.PreferredVendor,
                    SectorGuid = availableFlights.SectorGuid,
                    SegmentGuid = availableFlights.SegmentGuid,
                    System = new Platform.Models.DataModels.Travel.Shared.TravelSystem
                    {
                        Id = availableFlights.System.Id,
                        Name = availableFlights.System.Name
                    },
                    Ancillaries = this.mapAncilleries(availableFlights, serviceTicket.Ancillaries),
                    Key = serviceTicket.Key,
                    Type = TravelEnumConversion.FlightTypeToData(serviceTicket.Type),
                    CheapestFare = this.mapCheapestFare(availableFlights, serviceTicket.CheapestFareId),
                    CheapestDiscountedFare =
                        this.mapCheapestDiscountedFare(availableFlights, serviceTicket.CheapestFareId),
                    CheapestFareId = serviceTicket.CheapestFareId,
                    Legs = mapLegs(availableFlights, serviceTicket.Legs),
                    Fares = this.mapFares(availableFlights, serviceTicket, serviceTicket.Fares)
                };
                // Hides the connector line on the earliest leg. This runs before the empty-fares
                // check, so a ticket that is dropped still needs at least one leg.
                ticket.Legs.First().ShowConnectingLegLine = false;
                // The ticket is dropped only after its legs, ancillaries and fares have all been
                // mapped.
                if (!ticket.Fares.Any())
                {
                    continue;
                }
                tickets.Add(ticket);
            }
            return tickets;
        }

        /// <summary>
        /// All returns true for an empty dictionary, so the message is sent when no system was ever
        /// registered. The message is sent on each call that finds every counter at or below zero,
        /// so further results after completion send it again.
        /// </summary>
        void checkIfComplete()
        {
            var completed = _systemsProcessing.All(x => x.Value <= 0);
            if (!completed) return;
            Xamarin.Forms.MessagingCenter.Send(this, "AirAvail_Completed");
        }
        
        /// <summary>
        /// Passes straight through to the service. The handler's counters are left unchanged.
        /// </summary>
        public void DisconnectAirAvailabilityService()
        {
            _airAvailabilityService.Disconnect();
        }

        /// <summary>
        /// Adds the announced response count to the system's counter, creating the counter if
        /// needed. The adding keeps counts balanced in any arrival order. For example, a result
        /// that arrives first sets the counter to -1. A later count of 3 raises it to 2, and two
        /// more results bring it to 0.
        /// </summary>
        public void OnAvailabilitySystemCount(AvailabilitySystemCount value)
        {
            _systemsProcessing.AddOrUpdate(value.System.Id, value.TotalResponses,
                (key, oldValue) => oldValue + value.TotalResponses);
        }

        /// <summary>
        /// A zero system count sends "AirAvail_NoVendorsReturned" and disconnects without
        /// registering anything. Otherwise each system is registered at zero.
        /// </summary>
        public void OnAvailabilitySystems(AvailabilitySystems value)
        {
            if (value.TotalSystems == 0)
            {
                Xamarin.Forms.MessagingCenter.Send(this, "AirAvail_NoVendorsReturned");
                _airAvailabilityService.Disconnect();
            }
            else
            {
                foreach (var system in value.Systems)
                {
                    // TryAdd does not overwrite, so a count that arrived before this call is kept
                    // and not reset to zero.
                    _systemsProcessing.TryAdd(system.Id, 0);
                }
            }
        }

        /// <summary>
        /// Handles one result from one system. It maps and stores the result's tickets and counts
        /// the result against that system. The flag records whether the decrement already happened,
        /// so that the catch block applies it at most once.
        /// </summary>
        public void OnAvailableFlights(AvailableFlights flight)
        {
            var decremented = false;
            try
            {
                // Any exception thrown while mapping or storing (a First with no match, a null
                // nested object, an empty Legs list) is swallowed. When that happens the counter
                // for this system is still decremented and checkIfComplete is still called for
                // this result.
                var tickets = mapTicketOptions(flight, flight.TicketOptions);
                // The tickets are stored under the result's segment guid. An empty list is passed
                // on too, and it still counts as a response below.
                BookingManager.Current.AddTicketOptions(flight.SegmentGuid, tickets);

                //Decrement total counter by 1

                // Sets the counter to one less than its current value, so a missing system
                // id is stored as -1. The update is applied to the stored value, so two
                // results for the same system arriving together both keep their decrement.
                _systemsProcessing.AddOrUpdate(flight.System.Id, -1,
                    (key, oldValue) => oldValue - 1);
                // Is set right after the decrement. A failure inside checkIfComplete therefore
                // does not lead to a second decrement in the catch.
                decremented = true;
                checkIfComplete();
            }
            catch (Exception)
            {
                // Is reached only when mapping or storing failed before the decrement. The failed
                // result still counts as a response, so completion does not wait on it.
                if (!decremented)
                {
                    _systemsProcessing.AddOrUpdate(flight.System.Id, -1,
                        (key, oldValue) => oldValue - 1);
                    checkIfComplete();
                }
            }
        }
    }
}
