// Stand-in for the central web service's Travel/api (traveller, cabin and airport searches, travel
// sessions, policies, trips and their documents) and its two SignalR hubs: air availability, built
// from the seed's flight schedule, and booking, which turns a cart into a trip.
using System.Globalization;
using Microsoft.AspNetCore.SignalR;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Cart.Response;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Enums.StatusTypes;
using ValdaDor.Mobile.Services.Models.Master;
using ValdaDor.Mobile.Services.Models.Policy;
using ValdaDor.Mobile.Services.Models.PushNotifications;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Availability.Air;
using ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings;
using MissedSavingsRequest = ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings.Request.MissedSavingsRequest;
using ValdaDor.Mobile.Services.Models.Travel.Availability.System;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Complete;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure;
using ValdaDor.Mobile.Services.Models.Travel.Itinerary;
using ValdaDor.Mobile.Services.Models.Travel.Search.Air;
using ValdaDor.Mobile.Services.Models.Travel.Session;
using ValdaDor.Mobile.Services.Models.Travel.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Transfer;
using ValdaDor.Mobile.Services.Models.Validation;
using AvailabilityFlight = ValdaDor.Mobile.Services.Models.Travel.Availability.Air.Flight;
using CartCabin = ValdaDor.Mobile.Services.Models.Travel.Cart.Air.Cabin;
using CartFlight = ValdaDor.Mobile.Services.Models.Travel.Cart.Air.Flight;
using Traveller = ValdaDor.Mobile.Services.Models.Shared.Traveller;

namespace BackendServer
{
    /// <summary>One search's answers, kept so that missed savings and bookings can refer to its fares.</summary>
    public class Availability
    {
        public int UserId { get; set; }
        public List<Traveller> Travellers { get; set; }
        public List<AvailableFlights> Results { get; } = new();
    }

    public static class TravelEndpoints
    {
        /// <summary>
        /// Sends what follows a hub call's answer a moment after it, once the app has taken the
        /// answer and subscribed to what follows.
        /// </summary>
        internal static void SendAfterAnswer(IClientProxy caller, Func<IClientProxy, Task> send)
        {
            _ = Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromSeconds(1));
                await send(caller);
            });
        }

        public static void Map(WebApplication app, Store store)
        {
            var api = app.MapGroup("/Travel/api").RequireSession(store);

            api.MapGet("/Search/Traveller", (string searchValue) =>
            {
                lock (store.Sync) return Http.Json(store.Users.Where(u => u.Profile.IsActive && Http.Matches(searchValue, u.FullName, u.Profile.Email, u.Profile.EmployeeNumber)).Select(u => Traveller(store, u)).ToList());
            });
            api.MapGet("/Search/Cabin", (string searchValue) => Http.Json(store.Seed.Cabins.Where(c => Http.Matches(searchValue, c.Description, c.Code)).Select(c => new CartCabin { Id = c.Id, Description = c.Description }).ToList()));
            api.MapGet("/Search/Airport/List", () => Http.Json(store.Seed.Airports.Select(a => Location(store, a)).ToList()));
            api.MapGet("/Search/Airport/Default", () => Http.Json(store.Seed.Airports.Where(a => a.IsDefault).Select(a => Location(store, a)).ToList()));
            api.MapGet("/Search/Airport", (string searchValue) => Http.Json(store.Seed.Airports.Where(a => Http.Matches(searchValue, a.Code, a.Name, a.City, a.Country)).Select(a => Location(store, a)).ToList()));
            api.MapGet("/Session/New", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var user = context.User();
                    var company = store.Company;
                    var currency = store.Seed.Currencies.First(c => c.CurrencyCode == company.CurrencyCode);
                    var session = new TravelSession
                    {
                        Id = store.NextId(), Uid = Guid.NewGuid(), CompanyId = company.Id, BusinessUnitId = user.Company.BUnitId ?? 0, TmcId = company.TmcId, Pcc = company.Pcc,
                        TravelBookerId = user.Id, TravelBookName = user.FullName, IataNumber = company.IataNumber, PolicyGroupId = user.Profile.PolicyGroupId ?? 0, TimeStamp = DateTime.Now,
                        SettlementCardGuid = user.Cards.FirstOrDefault(c => c.IsDefault && c.IsActive)?.Id ?? Guid.Empty, SessionCountryCode = company.CountryCode,
                        SessionCurrencyCode = company.CurrencyCode, CurrencyCode = company.CurrencyCode, CurrencyName = currency.Description, CurrencySymbol = "R", CurrencyCountryCode = company.CountryCode,
                        ExchangeRate = 1, IsDefaultCurrency = true, TaxName = company.TaxName, TaxRate = company.TaxRate, TaxCountryCode = company.CountryCode, BankServCurrencyCode = company.CurrencyCode
                    };
                    store.TravelSessions[session.Uid] = (context.Session().Uid, session);
                    return Http.Json(Http.Outcome(session));
                }
            });
            api.MapPut("/Policy/Apply/{businessUnitId:int}", async (HttpContext context, int businessUnitId) =>
            {
                var travellers = await Http.Body<List<Traveller>>(context.Request) ?? new List<Traveller>();
                lock (store.Sync)
                {
                    var policies = store.Company.PolicyGroups.Where(p => p.IsActive).ToList();
                    var chosen = travellers.Select(t => store.UserById(t.Id)?.Profile.PolicyGroupId ?? (t.PolicyGroupId > 0 ? t.PolicyGroupId : null))
                        .Select(id => policies.FirstOrDefault(p => p.Id == id) ?? policies.First(p => p.IsDefault))
                        .DefaultIfEmpty(policies.First(p => p.IsDefault))
                        .OrderBy(p => p.Rank).First();
                    var group = new PolicyGroup { Id = chosen.Id, Name = chosen.Name, CompanyId = store.Company.Id, BusinessUnitId = businessUnitId, IsDefault = chosen.IsDefault, IsActive = true, Rank = chosen.Rank,
                        Reason = travellers.Count > 1 ? "The strictest policy of the travellers applies." : "The traveller's policy applies." };
                    return Http.Json(Http.Outcome(group));
                }
            });

            api.MapGet("/Trip/List/{includeFutureTrips:bool}/{includePastTrips:bool}/{daysToGoBack:int}", (HttpContext context, bool includeFutureTrips, bool includePastTrips, int daysToGoBack) =>
            {
                lock (store.Sync)
                {
                    var trips = Trips(store, context.User()).Where(c => (includeFutureTrips && c.LastTravelDate >= DateTime.Today)
                        || (includePastTrips && c.LastTravelDate < DateTime.Today && c.LastTravelDate >= DateTime.Today.AddDays(-Math.Abs(daysToGoBack))));
                    return Http.Json(trips.OrderBy(FirstDate).Select(c => new TravelCartOverview
                    {
                        CartId = c.Id, CartGuid = c.Guid, CartReference = c.Reference, CartName = c.Name, StatusId = (int)c.Status.Type, CartStatus = c.Status, FirstTravelDate = FirstDate(c),
                        LastTravelDate = c.LastTravelDate ?? FirstDate(c), LoginSourceId = 2, LoginSource = "Mobile", TravellersCount = c.Travellers.Count,
                        FlightCount = c.Items.OfType<AirCartItem>().Count(), CarCount = c.Items.OfType<CarCartItem>().Count(), HotelCount = c.Items.OfType<HotelCartItem>().Count(), TransferCount = c.Items.OfType<TransferCartItem>().Count()
                    }).ToList());
                }
            });
            api.MapGet("/Trip/Future/Detail", (HttpContext context) =>
            {
                lock (store.Sync)
                {
                    var rows = Trips(store, context.User()).Where(c => c.LastTravelDate >= DateTime.Today && c.Status.Type != CartStatusType.Cancelled)
                        .SelectMany(c => c.Items.Select(i => Summary(c, i))).OrderBy(s => s.ItemStartDate).ToList();
                    return Http.Json(rows);
                }
            });
            api.MapGet("/Trip/Detail/{cartGuid:guid}/{includeFilePayload:bool}", (HttpContext context, Guid cartGuid, bool includeFilePayload) =>
            {
                lock (store.Sync)
                {
                    var cart = Trips(store, context.User()).FirstOrDefault(c => c.Guid == cartGuid);
                    if (cart == null) return Http.Error(404, "No trip has this id.");
                    var copy = Newtonsoft.Json.JsonConvert.DeserializeObject<TravelCart>(Newtonsoft.Json.JsonConvert.SerializeObject(cart));
                    foreach (var attachment in copy.Attachments) attachment.FileBytes = includeFilePayload ? store.Attachments.FirstOrDefault(a => a.Guid == attachment.Guid)?.Bytes : null;
                    return Http.Json(new List<TravelCart> { copy });
                }
            });
            api.MapGet("/Trip/Attachment/List/{cartId:int}/{itemNumber:int}/{includeFilePayload:bool}", (HttpContext context, int cartId, int itemNumber, bool includeFilePayload) =>
            {
                lock (store.Sync)
                {
                    var cart = Trips(store, context.User()).FirstOrDefault(c => c.Id == cartId);
                    if (cart == null) return Http.Error(404, "No trip has this id.");
                    var list = cart.Attachments.Where(a => itemNumber <= 0 || a.ItemNumber == itemNumber || a.ItemNumber == 0).Select(a => new FileTravelAttachmentDetail
                    {
                        Guid = a.Guid, Id = a.Id, FileName = a.FileName, FileExt = a.FileExt, MimeType = a.MimeType, TypeId = a.TypeId, ItemNumber = a.ItemNumber, Sector = a.Sector, CanDelete = a.CanDelete, CategoryType = a.CategoryType,
                        FileBytes = includeFilePayload ? store.Attachments.FirstOrDefault(x => x.Guid == a.Guid)?.Bytes : null
                    }).ToList();
                    return Http.Json(list);
                }
            });
            api.MapPost("/Trip/Attachment/Add/{cartGuid:guid}/{cartId:int}/{itemNumber:int}/{attachmentTypeId:int}", async (HttpContext context, Guid cartGuid, int cartId, int itemNumber, int attachmentTypeId) =>
            {
                var file = (await context.Request.ReadFormAsync()).Files.GetFile("file");
                if (file == null) return Http.Error(400, "A file is required.", "file");
                var bytes = await CentralEndpoints.ReadAll(file);
                lock (store.Sync)
                {
                    var cart = Trips(store, context.User()).FirstOrDefault(c => c.Guid == cartGuid && c.Id == cartId);
                    if (cart == null) return Http.Error(404, "No trip has this id.");
                    var item = cart.Items.FirstOrDefault(i => i.ItemNumber == itemNumber);
                    var stored = store.AddAttachment(context.User().Id, (short)attachmentTypeId, file.FileName, file.ContentType, bytes);
                    cart.Attachments.Add(new FileTravelAttachmentDetail
                    {
                        Guid = stored.Guid, Id = stored.Id, FileName = stored.FileName, FileExt = stored.FileExt, MimeType = stored.MimeType, TypeId = stored.TypeId, ItemNumber = itemNumber,
                        Sector = item?.Sector ?? new Sector { Type = SectorType.Other, Description = "Trip" }, CanDelete = true, CategoryType = TravelAttachmentCategoryType.Travel
                    });
                    return Http.Text(stored.Id);
                }
            });
            api.MapDelete("/Trip/Attachment/Delete/{cartGuid:guid}/{cartId:int}/{itemNumber:int}/{attachmentId:int}", (HttpContext context, Guid cartGuid, int cartId, int itemNumber, int attachmentId) =>
            {
                lock (store.Sync)
                {
                    var cart = Trips(store, context.User()).FirstOrDefault(c => c.Guid == cartGuid && c.Id == cartId);
                    if (cart == null) return Http.Error(404, "No trip has this id.");
                    return Http.Text(cart.Attachments.RemoveAll(a => a.Id == attachmentId && a.CanDelete));
                }
            });
            api.MapGet("/Trip/Transfer/Update/List/{cartGuid:guid}/{itemNumber:int}", (HttpContext context, Guid cartGuid, int itemNumber) =>
            {
                lock (store.Sync)
                {
                    var cart = Trips(store, context.User()).FirstOrDefault(c => c.Guid == cartGuid);
                    if (cart == null) return Http.Error(404, "No trip has this id.");
                    var updates = cart.Items.OfType<TransferCartItem>().Where(t => itemNumber <= 0 || t.ItemNumber == itemNumber).Select(t => new TransferUpdate
                    {
                        Id = t.ItemNumber, Type = cart.Status.Type == CartStatusType.Cancelled ? TransferUpdateType.Cancelled : TransferUpdateType.Create, PickupDate = t.PickUpDate,
                        PickupLocation = t.PickUpLocation?.Name, DropOffLocation = t.DropOffLocation?.Name, TripReference = cart.Reference, IsCancelled = cart.Status.Type == CartStatusType.Cancelled,
                        CartId = cart.Id, CartGuid = cart.Guid, ItemNumber = t.ItemNumber
                    }).ToList();
                    return Http.Json(updates);
                }
            });
        }

        public static DateTime FirstDate(TravelCart cart)
        {
            return cart.Items.OfType<AirCartItem>().Select(i => i.Flight?.Schedule?.StartDate ?? cart.DateCreated).DefaultIfEmpty(cart.LastTravelDate ?? cart.DateCreated).Min();
        }

        private static IEnumerable<TravelCart> Trips(Store store, SeedUser user)
        {
            return store.TravelCarts.Where(c => c.User.Id == user.Id || c.Travellers.Any(t => t.Id == user.Id) || store.Approvals.Any(a => a.IsTravel && a.CartId == c.Id && a.ApproverIds.Contains(user.Id)));
        }

        private static TravelCartSummary Summary(TravelCart cart, TravelCartItem item)
        {
            var flight = (item as AirCartItem)?.Flight;
            var hotel = (item as HotelCartItem)?.Hotel;
            var transfer = item as TransferCartItem;
            var schedule = flight?.Schedule ?? hotel?.Schedule;
            return new TravelCartSummary
            {
                Id = cart.Id, CartStatus = cart.Status, CartGuid = cart.Guid, TripName = cart.Name, TripReference = cart.Reference, ApprovalGuid = cart.ApprovalGuid, LastTravelDate = cart.LastTravelDate ?? cart.DateCreated,
                ItemNumber = item.ItemNumber, CartItemStatus = item.Status, Quantity = item.Quantity, SegmentGuid = item.SegmentGuid, Sector = item.Sector, Vendor = flight?.Carrier ?? (hotel == null ? null : new Vendor { Name = hotel.Name }),
                OrderNumber = item.OrderNumber, ConfirmationNumber = item.ConfirmationNumber, ItemStartDate = schedule?.StartDate ?? cart.DateCreated, ItemEndDate = schedule?.EndDate ?? cart.DateCreated,
                TicketNumber = flight?.TicketNumber, StartLocationCode = flight?.StartLocation?.Code, StartLocationName = flight?.StartLocation?.Name, EndLocationCode = flight?.EndLocation?.Code,
                EndLocationName = flight?.EndLocation?.Name, FlightNumber = flight?.FlightNumber, CheckInTerminal = flight?.CheckInTerminal, AircraftType = flight?.Aircraft?.Name, FlightRoute = flight?.Route,
                CabinId = flight?.Fare?.Class?.Cabin?.Id ?? 0, CabinDescription = flight?.Fare?.Class?.Cabin?.Description,
                TransferMeetingPlace = transfer?.MeetingPlace, InboundFlight = transfer?.InboundFlight, TransferPickUpLocation = transfer?.PickUpLocation, TransferDropOffLocation = transfer?.DropOffLocation,
                TransferPickUpDate = transfer?.PickUpDate.ToString("dd MMM yyyy", CultureInfo.InvariantCulture), TransferPickUpTime = transfer?.PickUpDate.ToString("HH:mm", CultureInfo.InvariantCulture),
                TransferDropOffDate = transfer?.DropOffDate.ToString("dd MMM yyyy", CultureInfo.InvariantCulture), TransferDropOffTime = transfer?.DropOffDate.ToString("HH:mm", CultureInfo.InvariantCulture),
                Traveller = new User { Id = cart.User.Id, Guid = cart.User.Guid, Name = cart.User.Name }
            };
        }

        public static Traveller Traveller(Store store, SeedUser user) => new Traveller
        {
            Id = user.Id, FirstName = user.Profile.Firstname, LastName = user.Profile.Surname, AgeCategory = TravellerAgeType.Adult, EmailAddress = user.Profile.Email, PolicyGroupId = user.Profile.PolicyGroupId ?? 0,
            PolicyGroupName = user.Profile.PolicyGroupName, Guid = user.Guid, JobTitle = user.Company.JobTitle, EmployeeNumber = user.Profile.EmployeeNumber, MobileNumber = user.Profile.MobileNo
        };

        public static MasterLocation Location(Store store, SeedAirport airport) => new MasterLocation
        {
            Id = airport.Id, Name = airport.Name, Code = airport.Code, CountryCode = airport.CountryCode, Country = airport.Country, City = airport.City, Type = LocationType.Airport,
            Locality = LocalityOf(store, new[] { airport.CountryCode }), Latitude = airport.Latitude, Longitude = airport.Longitude
        };

        public static Locality LocalityOf(Store store, IEnumerable<string> countries)
        {
            var list = countries.ToList();
            if (list.All(c => c == store.Company.CountryCode)) return Locality.Local;
            return list.All(c => c is "ZA" or "NA" or "BW") ? Locality.Regional : Locality.International;
        }

        #region Availability

        /// <summary>Checks a flight search; an empty list means it can be answered.</summary>
        public static List<ValidationError> Validate(Store store, FlightSearch search)
        {
            var errors = new List<ValidationError>();
            void Add(string property, string message) => errors.Add(new ValidationError { PropertyName = property, Message = new List<string> { message } });
            if (search?.Trips == null || search.Trips.Count == 0 || search.Trips.Any(t => t.Flights == null || t.Flights.Count == 0))
            {
                Add("Trips", "Add at least one flight to search.");
                return errors;
            }
            foreach (var leg in search.Trips.SelectMany(t => t.Flights))
            {
                if (store.Seed.Airports.All(a => a.Code != leg.StartLocationCode)) Add("StartLocationCode", $"The departure airport {leg.StartLocationCode} is not known.");
                if (store.Seed.Airports.All(a => a.Code != leg.EndLocationCode)) Add("EndLocationCode", $"The arrival airport {leg.EndLocationCode} is not known.");
                if (leg.StartLocationCode == leg.EndLocationCode) Add("EndLocationCode", "The departure and arrival airports must differ.");
                if (leg.StartDate.Date < DateTime.Today) Add("StartDate", "The travel date has passed.");
            }
            return errors;
        }

        /// <summary>Builds each travel system's answer for each trip of the search from the flight schedule.</summary>
        public static Availability Search(Store store, SeedUser user, FlightSearch search)
        {
            var travellers = search.Travellers?.Count > 0 ? search.Travellers : new List<Traveller> { Traveller(store, user) };
            var availability = new Availability { UserId = user.Id, Travellers = travellers };
            var policy = travellers.Select(t => store.UserById(t.Id)?.Profile.PolicyGroupId).Select(id => store.Company.PolicyGroups.FirstOrDefault(p => p.Id == id) ?? store.Company.PolicyGroups.First(p => p.IsDefault)).OrderBy(p => p.Rank).First();
            var ids = 0;
            foreach (var trip in search.Trips)
            {
                foreach (var system in store.Seed.TravelSystems)
                {
                    var result = new AvailableFlights
                    {
                        ConnectionType = FlightConnectionType.Direct, PreferredVendor = trip.PreferredVendor?.Code, FlightType = trip.TicketType == 0 ? TicketType.OneWay : trip.TicketType,
                        SectorGuid = trip.SectorGuid, SegmentGuid = trip.SegmentGuid == Guid.Empty ? search.SegmentGuid : trip.SegmentGuid, System = system,
                        Locality = LocalityOf(store, trip.Flights.SelectMany(l => new[] { Airport(store, l.StartLocationCode).CountryCode, Airport(store, l.EndLocationCode).CountryCode }))
                    };
                    // The scheduled flights of this system's carriers for each leg, on the asked day.
                    var options = trip.Flights.Select(leg => store.Seed.Schedule
                        .Where(f => f.From == leg.StartLocationCode && f.To == leg.EndLocationCode && store.Seed.Carriers.Any(c => c.Code == f.Carrier && c.SystemId == system.Id)
                            && (f.Days == null || f.Days.Contains(leg.StartDate.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)leg.StartDate.DayOfWeek)))
                        .Select(f => (Flight: f, Leg: leg, Departure: leg.StartDate.Date + TimeSpan.Parse(f.Departs, CultureInfo.InvariantCulture)))
                        .Where(f => f.Departure > DateTime.Now && f.Flight.Fares.Any(x => x.CabinId == CabinOf(leg)))
                        .ToList()).ToList();
                    foreach (var combination in Combine(options).Take(30))
                    {
                        AddTicket(store, result, combination, travellers, policy, ref ids);
                    }
                    var inPolicy = result.Fares.Where(f => f.InPolicy).OrderBy(f => f.TotalFare.TotalIncl).FirstOrDefault();
                    if (inPolicy != null) inPolicy.TopPick = true;
                    availability.Results.Add(result);
                }
            }
            return availability;
        }

        private static int CabinOf(ValdaDor.Mobile.Services.Models.Travel.Search.Air.Leg leg) => leg.Cabin?.Id > 0 ? leg.Cabin.Id : 4;

        private static SeedAirport Airport(Store store, string code) => store.Seed.Airports.First(a => a.Code == code);

        private static IEnumerable<List<T>> Combine<T>(List<List<T>> lists)
        {
            IEnumerable<List<T>> result = new[] { new List<T>() };
            foreach (var list in lists)
            {
                result = result.SelectMany(prefix => list.Select(item => new List<T>(prefix) { item }));
            }
            return result;
        }

        /// <summary>Adds one ticket: its flights, and one fare per price level (each leg's n-th cheapest class in the asked cabin).</summary>
        private static void AddTicket(Store store, AvailableFlights result, List<(SeedFlight Flight, ValdaDor.Mobile.Services.Models.Travel.Search.Air.Leg Leg, DateTime Departure)> flights,
            List<Traveller> travellers, SeedPolicyGroup policy, ref int ids)
        {
            var ticket = new TicketOption { Key = string.Join("|", flights.Select(f => $"{f.Flight.Carrier}{f.Flight.FlightNumber}@{f.Departure:yyyyMMddHHmm}")), Type = flights.Count > 1 ? FlightType.Return : FlightType.OneWay };
            var flightIds = new List<int>();
            var stage = 0;
            foreach (var (scheduled, leg, departure) in flights)
            {
                var id = ++ids;
                flightIds.Add(id);
                var carrier = store.Seed.Carriers.First(c => c.Code == scheduled.Carrier);
                var schedule = new Schedule { StartDate = departure, EndDate = departure.AddMinutes(scheduled.Minutes), Duration = TimeSpan.FromMinutes(scheduled.Minutes) };
                var from = Location(store, Airport(store, scheduled.From));
                var to = Location(store, Airport(store, scheduled.To));
                var vendor = new Vendor { CompanyId = carrier.CompanyId, Code = carrier.Code, Name = carrier.Name };
                result.Flights.Add(new AvailabilityFlight
                {
                    Id = id, FlightNumber = scheduled.FlightNumber, FullFlightNumber = scheduled.Carrier + scheduled.FlightNumber, Route = $"{scheduled.From}-{scheduled.To}", Layover = TimeSpan.Zero,
                    IsOvernightFlight = schedule.EndDate.Value.Date > departure.Date, CheckInTerminal = "A", MealsIncluded = scheduled.Minutes > 120 ? MealIncludedType.Yes : MealIncludedType.No,
                    StartLocation = from, EndLocation = to, Aircraft = new Aircraft { Type = scheduled.Aircraft, Name = scheduled.AircraftName }, Carrier = vendor, Schedule = schedule,
                    SettlementMode = new Settlement { Mode = "BSP", Description = "Settled through the travel management company" }, StageNumber = ++stage,
                    Rules = new List<FlightRule> { new FlightRule { CanBook = true, Subject = "Booking", Reason = "Seats are available." } }, TechnicalStops = new List<TechnicalStop>()
                });
                result.ParentFlights.Add(new ParentFlight { Id = id });
                result.Legs.Add(new ValdaDor.Mobile.Services.Models.Travel.Availability.Air.Leg
                {
                    FlightId = id, Carrier = vendor, FlightNumber = scheduled.Carrier + scheduled.FlightNumber, HasConnections = false, Schedule = schedule, TotalLayover = TimeSpan.Zero,
                    TotalDuration = schedule.Duration.Value, NumberOfStops = 0, StartLocation = from, EndLocation = to, CombinedRoute = $"{scheduled.From}-{scheduled.To}"
                });
                ticket.Legs.Add(new LegLink { Id = id });
            }
            var levels = flights.Max(f => f.Flight.Fares.Count(x => x.CabinId == CabinOf(f.Leg)));
            for (var level = 0; level < levels; level++)
            {
                var fareId = ++ids;
                var link = new FareLink { Id = fareId };
                var perPerson = 0m;
                var seats = int.MaxValue;
                var inPolicy = true;
                var refundable = true;
                var basis = new List<string>();
                for (var i = 0; i < flights.Count; i++)
                {
                    var cabinFares = flights[i].Flight.Fares.Where(x => x.CabinId == CabinOf(flights[i].Leg)).OrderBy(x => x.Amount).ToList();
                    var fare = cabinFares[Math.Min(level, cabinFares.Count - 1)];
                    var cabin = store.Seed.Cabins.First(c => c.Id == fare.CabinId);
                    var classInPolicy = fare.CabinId <= policy.HighestCabinId;
                    var classId = ++ids;
                    result.Classes.Add(new Class
                    {
                        Id = classId, Code = fare.ClassCode, FareBasisCode = fare.FareBasis, Description = $"{cabin.Description} ({fare.ClassCode})", ShortDescription = fare.ClassCode,
                        Cabin = new Cabin { Id = cabin.Id, Code = cabin.Code, Description = cabin.Description }, BranchCode = store.Company.Pcc, InPolicy = classInPolicy,
                        OutOfPolicyReason = classInPolicy ? null : $"{cabin.Description} is above the {policy.Name} policy.",
                        BagAllowance = new Bag { CheckedInCount = fare.CabinId >= 6 ? 2 : 1, CheckedInWeight = 23, HandBaggageCount = 1, HandBaggageWeight = 7 },
                        Rules = new ClassRules
                        {
                            RefundAllowed = fare.Refundable, RefundText = fare.Refundable ? "Refundable before departure." : "Not refundable.", CancellationAllowed = fare.Refundable,
                            CancellationText = fare.Refundable ? "Free cancellation before departure." : "Taxes only are returned on cancellation.", ChangeItineraryAllowed = true,
                            ChangePenaltyFeeApply = !fare.Refundable, ChangePenaltyFeeText = fare.Refundable ? "" : "A change fee of R450 applies."
                        }
                    });
                    link.Flights.Add(new FlightLink { Id = flightIds[i], ParentFlightId = flightIds[i], ClassId = classId });
                    perPerson += fare.Amount;
                    seats = Math.Min(seats, fare.Seats);
                    inPolicy &= classInPolicy;
                    refundable &= fare.Refundable;
                    basis.Add(fare.FareBasis);
                }
                var taxRate = result.Locality == Locality.Local ? store.Company.TaxRate / 100m : 0m;
                Total Price(decimal excl) => new Total { TotalExcl = excl, Tax = Math.Round(excl * taxRate, 2), TotalIncl = excl + Math.Round(excl * taxRate, 2), CurrencyCode = store.Company.CurrencyCode };
                foreach (var traveller in travellers)
                {
                    var key = $"{fareId}-{traveller.Id}";
                    result.FareCostBreakdowns.Add(new FareCostBreakdown { Key = key, TotalFare = Price(perPerson), Rules = new FareBreakdownRule { CanSelect = true, AdvancedBookingDays = (int)(flights[0].Departure.Date - DateTime.Today).TotalDays } });
                    link.FareCostBreakdowns.Add(new FareCostBreakdownLink { TravellerId = traveller.Id, Key = key });
                }
                result.Fares.Add(new Fare
                {
                    Id = fareId, Type = FareType.Published, TotalFare = Price(perPerson * travellers.Count), InPolicy = inPolicy, LastSeatAvailability = seats,
                    OutOfPolicyReason = inPolicy ? null : $"The cabin is above the {policy.Name} policy.",
                    Rules = new FareRule { MiniRules = string.Join(", ", basis) + (refundable ? ": refundable" : ": not refundable"), PaymentTerms = "Payment on booking.", AirportTerms = "Check in 60 minutes before departure." },
                    LastTicketingDate = flights[0].Departure.AddDays(-1) > DateTime.Now ? flights[0].Departure.AddDays(-1) : DateTime.Now.AddHours(2), DirectConnection = true,
                    TravellerFares = travellers.Select(t => new ValdaDor.Mobile.Services.Models.Travel.Availability.Air.TravellerFare { Traveller = t }).ToList()
                });
                ticket.Fares.Add(link);
            }
            ticket.CheapestFareId = ticket.Fares.Select(f => result.Fares.First(x => x.Id == f.Id)).OrderBy(f => f.TotalFare.TotalIncl).First().Id;
            result.TicketOptions.Add(ticket);
        }

        /// <summary>Cheaper in-policy fares of the same search than the one chosen.</summary>
        public static MissedSavings MissedSavings(Store store, Availability availability, MissedSavingsRequest request)
        {
            var results = availability.Results.Where(r => r.SegmentGuid == request.SegmentGuid || r.SectorGuid == request.SectorGuid).ToList();
            var chosenResult = results.FirstOrDefault(r => r.Fares.Any(f => f.Id == request.FareInfoId));
            var chosen = chosenResult?.Fares.First(f => f.Id == request.FareInfoId);
            var savings = new MissedSavings { CurrencyCode = store.Company.CurrencyCode };
            if (chosen == null) return savings;
            var chosenStart = chosenResult.Flights.First(f => chosenResult.TicketOptions.First(t => t.Fares.Any(x => x.Id == chosen.Id)).Legs.Any(l => l.Id == f.Id)).Schedule.StartDate.Value;
            var cheaper = results.SelectMany(r => r.TicketOptions.SelectMany(t => t.Fares.Select(link => (Result: r, Ticket: t, Fare: r.Fares.First(f => f.Id == link.Id)))))
                .Where(x => x.Fare.InPolicy && x.Fare.TotalFare.TotalIncl < chosen.TotalFare.TotalIncl)
                .OrderBy(x => x.Fare.TotalFare.TotalIncl).Take(3).ToList();
            savings.Options = cheaper.Select(x =>
            {
                var flight = x.Result.Flights.First(f => x.Ticket.Legs[0].Id == f.Id);
                var saving = chosen.TotalFare.TotalIncl - x.Fare.TotalFare.TotalIncl;
                return new MissedSaving
                {
                    FareId = x.Fare.Id, FlightId = flight.Id, Key = x.Ticket.Key, Description = $"{flight.FullFlightNumber} {flight.Route} {flight.Schedule.StartDate:HH:mm}", Saving = saving,
                    Percentage = Math.Round(saving * 100 / chosen.TotalFare.TotalIncl, 1), CurrencyCode = x.Fare.TotalFare.CurrencyCode, VendorCode = flight.Carrier.Code, FlightNumber = flight.FlightNumber,
                    TimeDifference = (int)Math.Abs((flight.Schedule.StartDate.Value - chosenStart).TotalMinutes)
                };
            }).ToList();
            savings.HasSavings = savings.Show = savings.Options.Count > 0;
            savings.Saving = savings.Options.Select(o => o.Saving).DefaultIfEmpty(0).Max();
            savings.Percentage = savings.Options.Select(o => o.Percentage).DefaultIfEmpty(0).Max();
            return savings;
        }

        #endregion

        #region Booking

        /// <summary>The air items of a leisure booking, built from the fares of the searches it names.</summary>
        public static List<TravelCartItem> ItemsFromSearch(Store store, BookingRequest request, out string error, out List<Traveller> travellersBooked)
        {
            error = null;
            travellersBooked = null;
            var items = new List<TravelCartItem>();
            foreach (var sector in (request.Sectors ?? new List<SectorRequest>()).Where(s => s.Flight != null).Select(s => s.Flight))
            {
                var search = store.Searches.Values.FirstOrDefault(a => a.Results.Any(r => r.SegmentGuid == sector.SegmentGuid && r.Fares.Any(f => f.Id == sector.FareId)));
                var result = search?.Results.First(r => r.SegmentGuid == sector.SegmentGuid && r.Fares.Any(f => f.Id == sector.FareId));
                if (result == null)
                {
                    error = "The chosen fare is no longer available. Search again.";
                    return null;
                }
                var link = result.TicketOptions.SelectMany(t => t.Fares).First(f => f.Id == sector.FareId);
                var fare = result.Fares.First(f => f.Id == sector.FareId);
                foreach (var flightLink in link.Flights)
                {
                    var flight = result.Flights.First(f => f.Id == flightLink.Id);
                    var @class = result.Classes.First(c => c.Id == flightLink.ClassId);
                    var travellers = (request.Travellers ?? new List<ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure.Sectors.Traveller>())
                        .Select(t => search.Travellers.FirstOrDefault(x => x.Id == t.TravellerId) ?? (store.UserById(t.TravellerId) is { } u ? Traveller(store, u) : null)).Where(t => t != null).DefaultIfEmpty(search.Travellers[0]).ToList();
                    travellersBooked = travellers;
                    var share = link.Flights.Count;
                    items.Add(AirItem(flight, @class, fare, travellers.Select(t => (t, Split(fare.TotalFare, travellers.Count * share))).ToList(), result.System));
                }
            }
            if (items.Count == 0) error = "Choose a flight to book.";
            return items;
        }

        private static Total Split(Total total, int parts) => new Total
        {
            TotalExcl = Math.Round(total.TotalExcl / Math.Max(parts, 1), 2), Tax = Math.Round(total.Tax / Math.Max(parts, 1), 2), TotalIncl = Math.Round(total.TotalIncl / Math.Max(parts, 1), 2), CurrencyCode = total.CurrencyCode
        };

        private static AirCartItem AirItem(AvailabilityFlight flight, Class @class, Fare fare, List<(Traveller Traveller, Total Total)> travellers, TravelSystem system)
        {
            return new AirCartItem
            {
                Quantity = 1, SegmentGuid = Guid.NewGuid(), Sector = new Sector { Type = SectorType.Air, Description = "Flight" },
                System = system, Locality = flight.StartLocation.Locality,
                Flight = new CartFlight
                {
                    Id = flight.Id, FlightNumber = flight.FlightNumber, FullFlightNumber = flight.FullFlightNumber, StageNumber = flight.StageNumber, Route = flight.Route, CheckInTerminal = flight.CheckInTerminal,
                    MealsIncluded = flight.MealsIncluded, StartLocation = flight.StartLocation, EndLocation = flight.EndLocation, IsOvernightFlight = flight.IsOvernightFlight,
                    Aircraft = new ValdaDor.Mobile.Services.Models.Travel.Cart.Air.Aircraft { Type = flight.Aircraft.Type, Name = flight.Aircraft.Name }, Carrier = flight.Carrier, Schedule = flight.Schedule,
                    Fare = new ValdaDor.Mobile.Services.Models.Travel.Cart.Air.Fare { Id = fare.Id, FareNumber = @class.FareBasisCode, Type = fare.Type, Class = @class },
                    TravellerFares = travellers.Select(t => new ValdaDor.Mobile.Services.Models.Travel.Cart.Air.TravellerFare { Id = t.Traveller.Id, FirstName = t.Traveller.FirstName, LastName = t.Traveller.LastName, Total = t.Total }).ToList()
                }
            };
        }

        /// <summary>
        /// Books the seed's trips as the booking would: the flight from a search for its route and
        /// day, the hotel from the arrival for the nights asked, the transfer from the airport to the
        /// place on arrival. They are ready to travel: they were approved before the server started.
        /// </summary>
        public static void BookSeedTrips(Store store)
        {
            foreach (var trip in store.Seed.Trips)
            {
                var user = store.FindUser(trip.Traveller);
                var scheduled = store.Seed.Schedule.First(f => f.Carrier + f.FlightNumber == trip.Flight);
                var day = DateTime.Today.AddDays(trip.DaysAhead);
                var leg = new ValdaDor.Mobile.Services.Models.Travel.Search.Air.Leg { StartLocationCode = scheduled.From, EndLocationCode = scheduled.To, StartDate = day };
                var search = new FlightSearch { SegmentGuid = Guid.NewGuid(), Trips = new List<Trip> { new Trip { TicketType = TicketType.OneWay, Flights = { leg } } } };
                var result = Search(store, user, search).Results.First(r => r.TicketOptions.Any(t => t.Key.StartsWith(trip.Flight + "@")));
                var link = result.TicketOptions.First(t => t.Key.StartsWith(trip.Flight + "@")).Fares[0];
                var fare = result.Fares.First(f => f.Id == link.Id);
                var flight = result.Flights.First(f => f.Id == link.Flights[0].Id);
                var air = AirItem(flight, result.Classes.First(c => c.Id == link.Flights[0].ClassId), fare, new List<(Traveller, Total)> { (Traveller(store, user), fare.TotalFare) }, result.System);
                var arrival = flight.Schedule.EndDate.Value;
                var from = store.Seed.Places.First(p => p.PlaceId == trip.TransferFrom);
                var to = store.Seed.Places.First(p => p.PlaceId == trip.TransferTo);
                var hotel = new HotelCartItem
                {
                    Quantity = 1, Sector = new Sector { Type = SectorType.Hotel, Description = "Hotel" }, Description = $"{trip.Hotel}, {trip.Nights} nights",
                    Hotel = new ValdaDor.Mobile.Services.Models.Travel.Cart.Hotel.Hotel { Name = trip.Hotel, Schedule = new Schedule { StartDate = arrival.Date, EndDate = arrival.Date.AddDays(trip.Nights), Duration = TimeSpan.FromDays(trip.Nights) } }
                };
                var transfer = new TransferCartItem
                {
                    Quantity = 1, Sector = new Sector { Type = SectorType.Transfer, Description = "Transfer" }, Description = $"{from.Name} to {to.Name}", MeetingPlace = "Arrivals hall",
                    PickUpLocation = Address(from), DropOffLocation = Address(to), Date = arrival, PickUpDate = arrival.AddMinutes(30), DropOffDate = arrival.AddMinutes(75)
                };
                var (cart, _) = Book(store, user, new TravelCart { Name = trip.Name, ReasonForTravel = trip.ReasonForTravel, Items = new List<TravelCartItem> { air, hotel, transfer } }, false, seeded: true);
                cart.LastTravelDate = hotel.Hotel.Schedule.EndDate;
            }
        }

        private static Address Address(SeedPlace place) => new Address
        {
            Name = place.Name, Address1 = place.Street, Address2 = place.Suburb, City = place.City, CountryCode = place.CountryCode, Country = place.Country,
            Latitude = place.Latitude, Longitude = place.Longitude, GooglePlaceId = place.PlaceId
        };

        /// <summary>
        /// Books the cart: checks each flight against the schedule, numbers the items, describes the
        /// flights (number, route, departure), issues the record locators and the trip reference,
        /// and keeps it as a trip of the user (waiting for approval when the company asks for it). A
        /// trip of the seed was approved and told of before the server started.
        /// </summary>
        public static (TravelCart Cart, List<ValidationError> Errors) Book(Store store, SeedUser user, TravelCart cart, bool validateOnly, bool seeded = false)
        {
            var errors = new List<ValidationError>();
            var air = cart.Items?.OfType<AirCartItem>().ToList() ?? new List<AirCartItem>();
            if (air.Count == 0) errors.Add(new ValidationError { PropertyName = "Items", Message = new List<string> { "The cart has no flight to book." } });
            foreach (var item in air)
            {
                var flight = item.Flight;
                var scheduled = store.Seed.Schedule.FirstOrDefault(f => flight != null && flight.FullFlightNumber == f.Carrier + f.FlightNumber);
                if (scheduled == null || flight.Schedule?.StartDate == null || flight.Schedule.StartDate < DateTime.Now)
                {
                    errors.Add(new ValidationError { PropertyName = "Flight", Message = new List<string> { $"{flight?.FullFlightNumber} cannot be booked for this date." } });
                }
            }
            if (errors.Count > 0 || validateOnly) return (null, errors);

            cart.Id = store.NextId();
            cart.Guid = Guid.NewGuid();
            cart.Reference = "VT" + cart.Id;
            cart.User = new UserExtraDetail { Id = user.Id, Guid = user.Guid, Name = user.FullName, EmailAddress = user.Profile.Email, EmployeeNumber = user.Profile.EmployeeNumber, JobTitle = user.Company.JobTitle, MobileNumber = user.Profile.MobileNo };
            cart.Travellers = cart.Travellers?.Count > 0 ? cart.Travellers : new List<Traveller> { Traveller(store, user) };
            cart.Name = string.IsNullOrWhiteSpace(cart.Name) ? string.Join(", ", air.Select(a => a.Flight.Route)) : cart.Name;
            cart.Currency = store.Company.CurrencyCode;
            cart.BusinessUnit = store.Company.BusinessUnits.FirstOrDefault(b => b.Id == cart.BusinessUnit?.Id) ?? store.Company.BusinessUnits.First(b => b.Id == user.Company.BUnitId);
            cart.Tmc = new Company { Id = store.Company.TmcId, Name = store.Company.TmcName, Type = CompanyType.Tmc };
            cart.Pcc = store.Company.Pcc;
            cart.IataNumber = store.Company.IataNumber;
            cart.Comments ??= new List<ValdaDor.Mobile.Services.Models.Comments.Comment>();
            cart.Attachments ??= new List<FileTravelAttachmentDetail>();
            cart.Permissions ??= new ValdaDor.Mobile.Services.Models.Permissions.TravelPermissions { IsSuperUser = user.IsSuperUser };
            cart.DateCreated = cart.LastModified = DateTime.Now;
            var locator = new string(cart.Guid.ToString("N").Where(char.IsLetter).Concat("XKQZPW").Take(6).ToArray()).ToUpperInvariant();
            short number = 0;
            foreach (var item in cart.Items)
            {
                item.ItemNumber = ++number;
                item.ConfirmationNumber = locator;
                item.OrderNumber = cart.Reference + "-" + number;
                item.OrderTimeStamp = DateTime.Now;
                item.Status = new Status<CartItemStatusType> { Type = CartItemStatusType.ItemApproved, Description = "Booked" };
                if (item is AirCartItem a)
                {
                    a.Flight.TicketNumber = $"{store.Seed.Carriers.FirstOrDefault(c => c.Code == a.Flight.Carrier?.Code)?.CompanyId ?? 0:000}{cart.Id:0000000}{number}";
                    a.Description = $"{a.Flight.FullFlightNumber} {a.Flight.Route} {a.Flight.Schedule.StartDate:yyyy-MM-dd HH:mm}";
                }
            }
            cart.LastTravelDate = air.Select(a => a.Flight.Schedule.EndDate ?? a.Flight.Schedule.StartDate.Value).Max();
            cart.IsFutureTrip = cart.LastTravelDate >= DateTime.Today;
            var needsApproval = !seeded && store.Company.TravelNeedsApproval && user.ApproverIds.Count > 0;
            cart.Status = ExpenseEndpoints.Status(needsApproval ? CartStatusType.ApprovalTravel : CartStatusType.TripReadyTravel);
            store.TravelCarts.Add(cart);
            if (needsApproval)
            {
                var chosen = cart.BookingSettings?.ApprovalFlows?.Select(f => f.Id).ToList() ?? new List<int>();
                var approvers = store.Company.TravelFlows.Where(f => f.IsMandatory || chosen.Contains(f.Id)).SelectMany(f => f.ApproverIds).Concat(user.ApproverIds).Where(id => id != user.Id).Distinct().ToList();
                cart.ApprovalGuid = Approvals.Start(store, user, cart.Id, true, approvers, cart.BookingSettings?.ApprovalComments).FlowGuid;
            }
            if (seeded) return (cart, errors);
            var carrier = air[0].Flight.Carrier?.Name;
            var feedback = new Feedback { Id = store.NextId(), Guid = Guid.NewGuid(), CartId = cart.Id, ItemNumber = air[0].ItemNumber, UserId = user.Id, VendorName = carrier, Created = DateTime.Now };
            store.Feedbacks.Add(feedback);
            store.Notify(user, "Booking confirmed", $"Trip {cart.Reference} is booked ({locator}).", new PushPayload { CartId = cart.Id, CartGuid = cart.Guid, FeedbackGuid = feedback.Guid });
            store.Touch(user, "Trips");
            return (cart, errors);
        }

        #endregion
    }

    /// <summary>The air availability hub: a search answers with its expected systems, their counts and one result per system and trip.</summary>
    public class AirAvailabilityHub : Hub
    {
        private readonly Store _store;
        private readonly IHubContext<AirAvailabilityHub> _hub;

        public AirAvailabilityHub(Store store, IHubContext<AirAvailabilityHub> hub)
        {
            _store = store;
            _hub = hub;
        }

        private SeedUser CurrentUser()
        {
            Guid.TryParse(Context.GetHttpContext()?.Request.Headers["Travel-UID"].ToString(), out var uid);
            lock (_store.Sync) return _store.SessionByUid(uid)?.User ?? throw new HubException("The session is not valid. Please sign in again.");
        }

        public async Task<RequestOutcome<List<ValidationError>>> SendFlightRequest(FlightSearch search)
        {
            var user = CurrentUser();
            Availability availability;
            lock (_store.Sync)
            {
                var errors = TravelEndpoints.Validate(_store, search);
                if (errors.Count > 0)
                {
                    return new RequestOutcome<List<ValidationError>> { Code = 400, Message = "The search is not valid.", Type = OutcomeType.Validation, Errors = errors, Data = errors };
                }
                availability = TravelEndpoints.Search(_store, user, search);
                foreach (var segment in availability.Results.Select(r => r.SegmentGuid).Distinct()) _store.Searches[segment] = availability;
            }
            // The request is answered at once and the systems' results follow, as the app expects
            // once it shows the ticket overview.
            TravelEndpoints.SendAfterAnswer(_hub.Clients.Client(Context.ConnectionId), async caller =>
            {
                await caller.SendAsync("ReceiveExpectedSystems", new AvailabilitySystems { Systems = _store.Seed.TravelSystems, TotalSystems = _store.Seed.TravelSystems.Count });
                foreach (var system in _store.Seed.TravelSystems)
                {
                    await caller.SendAsync("ReceiveSystemsCount", new AvailabilitySystemCount { System = system, TotalResponses = availability.Results.Count(r => r.System.Id == system.Id) });
                }
                foreach (var result in availability.Results)
                {
                    await caller.SendAsync("ReceiveAvailableFlights", result);
                }
            });
            return new RequestOutcome<List<ValidationError>> { Code = 200, Message = $"{availability.Results.Sum(r => r.TicketOptions.Count)} flight options found.", Type = OutcomeType.Success, Errors = new List<ValidationError>(), Data = new List<ValidationError>() };
        }

        public RequestOutcome<MissedSavings> SendMissedSavingsRequest(MissedSavingsRequest request)
        {
            CurrentUser();
            lock (_store.Sync)
            {
                if (!_store.Searches.TryGetValue(request.SegmentGuid, out var availability))
                {
                    return new RequestOutcome<MissedSavings> { Code = 404, Message = "Search again: this search is not known.", Type = OutcomeType.Error, Errors = new List<ValidationError>() };
                }
                return Http.Outcome(TravelEndpoints.MissedSavings(_store, availability, request));
            }
        }

        public Task OnReconnectedAsync()
        {
            CurrentUser();
            return Task.CompletedTask;
        }
    }

    /// <summary>The booking hub: a booking answers at once, then reports its result with ReceiveBookingResponse.</summary>
    public class BookingHub : Hub
    {
        private readonly Store _store;
        private readonly IHubContext<BookingHub> _hub;

        public BookingHub(Store store, IHubContext<BookingHub> hub)
        {
            _store = store;
            _hub = hub;
        }

        private Session CurrentSession()
        {
            Guid.TryParse(Context.GetHttpContext()?.Request.Headers["Travel-UID"].ToString(), out var uid);
            lock (_store.Sync) return _store.SessionByUid(uid) ?? throw new HubException("The session is not valid. Please sign in again.");
        }

        public Task<RequestOutcome<TravelCartResponse>> SendBookingRequest(TravelCart cart)
        {
            var session = CurrentSession();
            return Complete(session, () => TravelEndpoints.Book(_store, session.User, cart, cart.BookingSettings?.ValidateOnly == true));
        }

        public Task<RequestOutcome<TravelCartResponse>> SendLeisureBookingRequest(BookingRequest request)
        {
            var session = CurrentSession();
            return Complete(session, () =>
            {
                var items = TravelEndpoints.ItemsFromSearch(_store, request, out var error, out var travellers);
                if (error != null) return (null, new List<ValidationError> { new ValidationError { PropertyName = "Sectors", Message = new List<string> { error } } });
                var cart = new TravelCart { Name = request.Name, Travellers = travellers, Items = items, PaymentDetails = new PaymentDetails { FormsOfPayment = request.Payments } };
                return TravelEndpoints.Book(_store, session.User, cart, request.ValidateOnly);
            });
        }

        public Task OnReconnectedAsync()
        {
            CurrentSession();
            return Task.CompletedTask;
        }

        private async Task<RequestOutcome<TravelCartResponse>> Complete(Session session, Func<(TravelCart Cart, List<ValidationError> Errors)> book)
        {
            (TravelCart Cart, List<ValidationError> Errors) booked;
            lock (_store.Sync) booked = book();
            var response = new TravelCartResponse { SessionGuid = session.Uid, RotateGuid = session.RotateGuid, AccessToken = session.AccessToken, TripReference = booked.Cart?.Reference ?? "", Errors = booked.Errors };
            var update = new CorporateStatusUpdate
            {
                CartId = booked.Cart?.Id ?? -1, CartGuid = booked.Cart?.Guid ?? Guid.Empty, TripReference = booked.Cart?.Reference ?? "", TripName = booked.Cart?.Name ?? "",
                Success = booked.Cart != null, ResponseType = booked.Cart != null ? BookingResponseType.BookingSuccess : BookingResponseType.BookingFailure,
                ResponseStatus = booked.Cart?.Status.Description ?? "Failed",
                Message = new BookingMessage
                {
                    Subject = booked.Cart != null ? $"Trip {booked.Cart.Reference} is booked" : "The booking failed",
                    Messages = booked.Cart != null ? booked.Cart.Items.Select(i => $"{i.Description}: {i.ConfirmationNumber}").ToList() : booked.Errors.SelectMany(e => e.Message).ToList()
                },
                TimeCompleted = DateTime.Now
            };
            // The booking is answered at once and its result follows, once the app has taken the answer.
            if (booked.Cart != null || booked.Errors.Count > 0)
            {
                TravelEndpoints.SendAfterAnswer(_hub.Clients.Client(Context.ConnectionId), caller => caller.SendAsync("ReceiveBookingResponse", update));
            }
            return new RequestOutcome<TravelCartResponse>
            {
                Code = booked.Errors.Count == 0 ? 200 : 400, Message = booked.Errors.Count == 0 ? "OK" : "The booking is not valid.", Type = booked.Errors.Count == 0 ? OutcomeType.Success : OutcomeType.Validation,
                Errors = booked.Errors, Data = response
            };
        }
    }
}
