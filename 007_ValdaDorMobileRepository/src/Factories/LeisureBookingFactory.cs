/*
 * Builds a leisure booking request from a checkout travel context. Each selected air ticket
 * contributes its first fare's flights as sector requests, and that fare's inclusive total is
 * added to the card payment amount. GetBookingRequest resets TotalCost and then calls
 * mapBookingSectors, which sends each flight to mapSingleFlight or mapParentedFlight depending on
 * whether it has a parent flight. TotalCost is instance state changed during mapping, so the
 * sectors must be built before the amount is read, and one instance should not build two requests
 * at the same time.
 */
using System.Collections.Generic;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Booking;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Services.Models.Payment.Checkout;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure.Sectors;

namespace ValdaDor.Mobile.Repository.Factories
{
    public class LeisureBookingFactory
    {
        /// <summary>
        /// Accumulated by mapBookingSectors and reset at the start of each GetBookingRequest call,
        /// so every request carries only its own fares.
        /// </summary>
        public decimal TotalCost { get; set; }

        public BookingRequest GetBookingRequest(CheckoutTravelContext context)
        {

            // Reset before mapping; otherwise a second call on the same instance would add the
            // previous request's fares to this card amount again.
            TotalCost = 0;
            // This must run before the initializer below, because Amount reads TotalCost, which
            // this call fills.
            List<SectorRequest> bookingSectors = mapBookingSectors(context);

            BookingRequest request = new BookingRequest
            {
                Name = context.TripName.Value ?? "",
                TestBooking = context.IsTestBooking.Value,
                ValidateOnly = false,

                Payments = new FormsOfPayment
                {
                    Card = new CardPayment
                    {
                        Amount = TotalCost,
                        CardGuid = ((Platform.Models.DataModels.Payment.FormOfPayment)context.SettlementCard.Value!)?.Guid,
                        CardNumber = context.SettlementCard.Value?.CardNumber,
                        ExpiryMonth = context.SettlementCard.Value?.ExpiryMonth,
                        ExpiryYear = context.SettlementCard.Value?.ExpiryYear,
                        Secure3D = new Secure3D()
                        {
                            NoSecure3D = true
                        }
                    }
                },
                Travellers = context.Travellers.Value?.Select(x => new Traveller()
                {
                    TravellerId = x.Id
                })?.ToList() ?? new List<Traveller>(),
                Sectors = bookingSectors

            };

            return request;
        }

        private List<SectorRequest> mapBookingSectors(CheckoutTravelContext context)
        {
            List<SectorRequest> bookingSectors = new List<SectorRequest>();
            // With no search options the sector list is empty and TotalCost stays 0, so the card
            // amount is 0.
            if (context.SearchOptions.Value == null) return bookingSectors;

            foreach (var option in context.SearchOptions.Value)
            {
                // Options that are not air ticket options, or have no selected ticket, add neither
                // sectors nor cost.
                if (option is not AirTicketSearchOption ticketOption) continue;
                if (ticketOption.SelectedTicket == null) continue;

                // Only the first fare is used, and First throws if Fares is empty. For example,
                // two selected tickets whose first fares total 120.50 and 80.00 give TotalCost
                // 200.50.
                var fare = ticketOption.SelectedTicket.Fares.First();
                TotalCost += fare.TotalFare.TotalIncl;

                foreach (var flight in fare.Flights)
                {
                    // Flights with a parent flight carry that parent's id; all others are mapped
                    // as standalone sectors.
                    if (flight.ParentFlight != null)
                    {
                        bookingSectors.Add(mapParentedFlight(ticketOption.SelectedTicket, fare, flight.ParentFlight!, flight));
                    }
                    else
                    {
                        bookingSectors.Add(mapSingleFlight(ticketOption.SelectedTicket, fare, flight));
                    }
                }
            };

            return bookingSectors;
        }

        /// <summary>
        /// A standalone flight gets ParentFlightId -1. A missing class gives an empty class code
        /// and fare basis.
        /// </summary>
        private SectorRequest mapSingleFlight(TicketOption option, Fare fare, Flight flight)
        {
            SectorRequest request = new SectorRequest
            {
                Flight = new FlightSector
                {
                    ParentFlightId = -1,
                    FlightId = flight.Id,
                    FareId = fare.Id,
                    ClassCode = flight.Class?.Code ?? "",
                    FareBasis = flight.Class?.FareBasisCode ?? "",
                    SegmentGuid = option.SegmentGuid,
                    SystemId = option.System.Id,
                    StageNumber = flight.StageNumber,
                    Discounts = new List<TravellerDiscount>()
                }
            };

            // Keeps one discount per traveller id. If a traveller appears in several traveller
            // fares, only the first one's key is kept, taken from its first cost breakdown.
            foreach (var travellerFare in fare.TravellerFares)
            {
                if (!request.Flight.Discounts.Any(x => x.TravellerId == travellerFare.Traveller.Id))
                {
                    request.Flight.Discounts.Add(new TravellerDiscount
                    {
                        TravellerId = travellerFare.Traveller.Id,
                        DiscountKey = travellerFare.FareCostBreakdowns.FirstOrDefault()!.Key
                    });
                }
            }

            return request;
        }

        /// <summary>
        /// Same as mapSingleFlight, except ParentFlightId comes from the parent flight and Class is
        /// read without a fallback, so the flight's class must be set.
        /// </summary>
        private SectorRequest mapParentedFlight(TicketOption option, Fare fare, ParentFlight parentFlight, Flight flight)
        {
            SectorRequest request = new SectorRequest
            {
                Flight = new FlightSector
                {
                    ParentFlightId = parentFlight.Id,
                    FlightId = flight.Id,
                    FareId = fare.Id,
                    ClassCode = flight.Class.Code,
                    FareBasis = flight.Class.FareBasisCode,
                    SegmentGuid = option.SegmentGuid,
                    SystemId = option.System.Id,
                    StageNumber = flight.StageNumber,
                    Discounts = new List<TravellerDiscount>()
                }
            };

            // Same per-traveller deduplication as in mapSingleFlight: the first traveller fare for
            // each traveller id wins.
            foreach(var travellerFare in fare.TravellerFares)
            {
                if(!request.Flight.Discounts.Any(x => x.TravellerId == travellerFare.Traveller.Id))
                {
                    request.Flight.Discounts.Add(new TravellerDiscount
                    {
                        TravellerId = travellerFare.Traveller.Id,
                        DiscountKey = travellerFare.FareCostBreakdowns.FirstOrDefault()!.Key
                    });
                }
            }

            return request;
        }
    }
}
