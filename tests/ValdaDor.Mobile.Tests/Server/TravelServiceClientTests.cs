/*
 * Drives the travel clients against the shared server as the traveller. It checks master data and
 * policy first, then follows one flight from search to booking and checks what the booking creates
 * in the itinerary, push, feedback and home services. Search and booking run over
 * AirAvailabilityService and CartBookingService, which deliver results through callbacks and an
 * observable, so the test polls or awaits them with a time limit. The segment Guid made for the
 * search ties the missed-savings request and the booking to the fares that search returned.
 * Central calls carry the session Guid, while feedback and home calls take the sign-in access
 * token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Feedback;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Login;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Sync;
using ValdaDor.Mobile.Services.Models.Cart.CartItemType;
using ValdaDor.Mobile.Services.Models.Cart.Response;
using ValdaDor.Mobile.Services.Models.Enums;
using AvailableFlights = ValdaDor.Mobile.Services.Models.Travel.Availability.Air.AvailableFlights;
using ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings.Request;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure.Sectors;
using Cabin = ValdaDor.Mobile.Services.Models.Travel.Cart.Air.Cabin;
using ValdaDor.Mobile.Services.Models.Travel.Search.Air;
using ValdaDor.Mobile.Services.RealTime.Air;
using ValdaDor.Mobile.Services.RealTime.Cart;
using ValdaDor.Mobile.Services.ServiceClient.Feedback;
using ValdaDor.Mobile.Services.ServiceClient.Home;
using ValdaDor.Mobile.Services.ServiceClient.PushNotifications;
using ValdaDor.Mobile.Services.ServiceClient.Travel;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Xunit;
using SyncItem = ValdaDor.Mobile.Models.Old.Models.Sync.SyncItem;

namespace ValdaDor.Mobile.Tests.Server
{
    /// <summary>
    /// Travel search and the two hubs (availability, booking), then what the booking leaves behind:
    /// the trip itinerary, the push notification, the feedback request and the home counts.
    /// </summary>
    [Collection("Server")]
    public class TravelServiceClientTests
    {
        private readonly ServerFixture _server;

        public TravelServiceClientTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Builds one leg leaving tomorrow, so the date is always in the future. The segment Guid
        /// is set on both the search and its trip, and the destination can be swapped to produce a
        /// rejected search.
        /// </summary>
        private static FlightSearch JnbToCpt(Guid segment, string to = "CPT") => new FlightSearch
        {
            SegmentGuid = segment,
            Trips = new List<Trip> { new Trip { SegmentGuid = segment, Flights = new List<Leg> { new Leg { StartLocationCode = "JNB", EndLocationCode = to, StartDate = DateTime.Today.AddDays(1), Cabin = new Cabin { Id = 4 } } } } }
        };

        [Fact]
        public async Task SearchAndMasterDataOfTravel()
        {
            var session = await _server.Session();
            var travel = new TravelServiceClient(_server.Configuration);
            // The travellers found by name are also the input to ApplyPolicy below, which returns
            // the policy for unit 11.
            var travellers = await travel.SearchTravellers(session, "Thandi");
            Assert.Equal(1, Assert.Single(travellers).Id);
            Assert.NotEmpty(await travel.GetCabins(session, ""));
            Assert.Contains(await travel.GetAllAirports(session), a => a.Code == "DUR");
            Assert.Contains(await travel.GetDefaultAirports(session), a => a.Code == "JNB");
            Assert.Equal("CPT", Assert.Single(await travel.SearchAirports(session, "Cape Town")).Code);
            Assert.Equal("ZAR", (await travel.CreateNewTravelSession(session)).Data.CurrencyCode);
            Assert.Equal("Standard", (await travel.ApplyPolicy(session, 11, travellers)).Data.Name);
            // An unknown session Guid fails as authentication, not as a client error.
            await Assert.ThrowsAsync<OAuthException>(() => travel.GetAllAirports(Guid.NewGuid()));
        }

        [Fact]
        public async Task AFlightIsFoundBookedAndBecomesATrip()
        {
            var signIn = await _server.SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            var session = Guid.Parse(signIn.SessionUID);
            // Taken before the booking and one second early, so the Trips sync check below sees
            // the booking as a change since this time.
            var since = DateTime.UtcNow.AddSeconds(-1);

            var availability = new AirAvailabilityService(_server.Configuration);
            var flights = new List<AvailableFlights>();
            // Flights may arrive on another thread, hence the lock. The count and systems
            // callbacks are ignored.
            await availability.Connect(session, count => { }, systems => { }, found => { lock (flights) flights.Add(found); });
            var segment = Guid.NewGuid();
            // An unknown destination is refused at once with code 400. A valid request returns
            // 200, and its flights arrive later through the callback.
            Assert.Equal(400, (await availability.RequestFlights(JnbToCpt(segment, "XXX"))).Code);
            Assert.Equal(200, (await availability.RequestFlights(JnbToCpt(segment))).Code);
            // Polls up to 50 times at 100 ms, about five seconds, until a result arrives. If none
            // does, First below throws and the test fails.
            for (var i = 0; i < 50 && flights.Count == 0; i++) await Task.Delay(100);
            var result = flights.First(f => f.Fares.Count > 0);
            // The dearest fare is picked so that a cheaper one exists and the missed-savings check
            // has something to report.
            var dearest = result.Fares.OrderByDescending(f => f.TotalFare.TotalIncl).First();
            var savings = await availability.RequestMissedSavings(new MissedSavingsRequest { SegmentGuid = segment, SectorGuid = result.SectorGuid, FareInfoId = dearest.Id });
            Assert.True(savings.Data.HasSavings);
            await availability.Disconnect();

            var booking = new CartBookingService(_server.Configuration);
            // TrySetResult does not throw if BookingComplete fires more than once after the result
            // is set.
            var completed = new TaskCompletionSource<CorporateStatusUpdate>();
            booking.BookingComplete.Subscribe(update => completed.TrySetResult(update));
            await booking.Connect(session);
            // The booking names the searched flight only by segment Guid and fare id. The reply
            // carries the trip reference, and completion arrives separately through
            // BookingComplete.
            var booked = await booking.SubmitLeisureBooking(new BookingRequest { Name = "Cape Town visit", Sectors = new List<SectorRequest> { new SectorRequest { Flight = new FlightSector { SegmentGuid = segment, FareId = dearest.Id } } } });
            Assert.Equal(200, booked.Code);
            // WaitAsync caps the wait at ten seconds, and a timeout throws and fails the test.
            var update = await completed.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(booked.Data.TripReference, update.TripReference);
            // A segment Guid that no search was made for is refused with 400, even with a real
            // fare id.
            var stale = await booking.SubmitLeisureBooking(new BookingRequest { Sectors = new List<SectorRequest> { new SectorRequest { Flight = new FlightSector { SegmentGuid = Guid.NewGuid(), FareId = dearest.Id } } } });
            Assert.Equal(400, stale.Code);

            var itinerary = new TripItineraryServiceClient(_server.Configuration);
            Assert.Contains(await itinerary.GetItineraryTripList(session, true, false, 0), t => t.CartGuid == update.CartGuid);
            // The details for the cart hold exactly one item, the booked air item, whose route
            // joins the two airport codes.
            var trip = Assert.Single(await itinerary.GetTripListDetails(session, false, update.CartGuid));
            var flight = Assert.IsType<AirCartItem>(Assert.Single(trip.Items));
            Assert.Equal("JNB-CPT", flight.Flight.Route);
            Assert.Contains(await itinerary.GetFutureTripDetails(session), s => s.CartGuid == update.CartGuid);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            File.WriteAllBytes(path, new byte[] { 0x25, 0x50, 0x44, 0x46 });
            int document;
            // The document is added against the trip's Guid and Id with item number 1, and the
            // same keys are used to list and delete it.
            using (var file = File.OpenRead(path)) document = await itinerary.AddTripDocument(session, trip.Guid, trip.Id, 1, (short)AttachmentType.General, file);
            Assert.Contains(await itinerary.GetTripDocuments(session, trip.Id, 1, false), d => d.Id == document);
            Assert.True(await itinerary.DeleteDocument(session, trip.Guid, trip.Id, 1, document));
            // The new trip has no transfer updates.
            Assert.Empty(await itinerary.GetTransferUpdates(session, trip.Guid, 0));
            await Assert.ThrowsAsync<ClientException>(() => itinerary.GetTripListDetails(session, false, Guid.NewGuid()));

            var push = new PushNotificationServiceClient(_server.Configuration);
            // The booking leaves a notification whose payload names the cart and carries the
            // feedback Guid used below.
            var notice = (await push.GetMessageList(session)).First(n => n.Payload?.CartId == trip.Id);
            Assert.True(await push.UpdateNotificationStatus(session, new List<int> { notice.Id }));
            // Updating the same notification id a second time returns false.
            Assert.False(await push.UpdateNotificationStatus(session, new List<int> { notice.Id }));

            var feedback = new FeedbackServiceClient(_server.Configuration);
            // Feedback calls go to the older service, so they take the access token and also carry
            // the session id in the request body.
            var request = await feedback.GetFeedbackRequestDetails(signIn.access_token, new FeedbackSelectRequestModel { FeedbackGuid = notice.Payload.FeedbackGuid.Value, SessionUID = session });
            Assert.Equal(trip.Id, request.cf_CartID);
            Assert.True(await feedback.SubmitFeedbackRequest(signIn.access_token, new FeedbackUpdateRequestModel { FeedbackGuid = notice.Payload.FeedbackGuid, Rating = 4, SessionUID = session }));
            Assert.True(await feedback.SubmitNewUserFeedback(signIn.access_token, new UserFeedbackUpdateRequestModel { Rating = 5, SessionUID = session }));
            // Ratings of 4 and 5 are accepted, while 9 throws ClientException.
            await Assert.ThrowsAsync<ClientException>(() => feedback.SubmitNewUserFeedback(signIn.access_token, new UserFeedbackUpdateRequestModel { Rating = 9, SessionUID = session }));

            var home = new HomeServiceClient(_server.Configuration);
            // Asking for Trips changes since the start time returns a Trips entry, because the
            // booking came after that time.
            var sync = await home.CheckSync(signIn.access_token, new SynchronisationListRequestModel { SessionUID = session, SyncList = new List<SyncItem> { new SyncItem { ServiceName = "Trips", LastDateTime = since } } });
            Assert.Contains(sync, s => s.ServiceName == "Trips");
            // The check is "at least one" pending trip because other tests on the shared server
            // may have added more.
            Assert.True((await home.GetDashboardStatistics(signIn.access_token, new DashboardStatisticsRequestModel { Token = signIn.access_token, CompanyID = 1, UserID = 1 })).PendingTrips >= 1);
            await Assert.ThrowsAsync<OAuthException>(() => home.GetDashboardStatistics("not-a-token", new DashboardStatisticsRequestModel()));
        }

        [Fact]
        public async Task ADeviceIsRegisteredForPushOnce()
        {
            var session = await _server.Session();
            var push = new PushNotificationServiceClient(_server.Configuration);
            var token = Guid.NewGuid().ToString();
            // A fresh Guid token makes the device new on every run, and registration returns a
            // positive id.
            Assert.True(await push.RegisterForPushNotifications(session, new ValdaDor.Mobile.Services.Models.PushNotifications.UserDevice { PushToken = token, DeviceOs = "Android" }) > 0);
            await push.DeregisterFromPushNotifications(session, token);
            // Deregistering a token that was already removed throws ClientException.
            await Assert.ThrowsAsync<ClientException>(() => push.DeregisterFromPushNotifications(session, token));
        }
    }
}
