/*
 * Checks TravelMapper's conversions from service models into Result-wrapped platform models. It
 * also checks the cart total TravelCartFactory builds from a selected air ticket. A null wire
 * string is expected to become an empty string. A null list or a non-success outcome is expected
 * to become a failed result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Booking;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Repository.Factories;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Shared;
using Xunit;
using PlatformAgeType = ValdaDor.Mobile.Platform.Models.Enums.Flight.TravellerAgeType;
using WireCabin = ValdaDor.Mobile.Services.Models.Travel.Cart.Air.Cabin;
using WireSession = ValdaDor.Mobile.Services.Models.Travel.Session.TravelSession;

namespace ValdaDor.Mobile.Tests.Repository
{
    public class TravelMapperTests
    {
        [Fact]
        public void Cabins_show_their_description()
        {
            // The second cabin's null description is expected to map to an empty string rather
            // than null.
            var result = TravelMapper.CabinListToSuccess(new List<WireCabin>
            {
                new WireCabin { Id = 1, Description = "Economy" },
                new WireCabin { Id = 3, Description = null }
            });

            Assert.True(result.IsSuccess);
            Assert.Equal(1, result.Data[0].Id);
            Assert.Equal("Economy", result.Data[0].DisplayValue);
            Assert.Equal("", result.Data[1].Description);
            // A null list must give a failed result, not an empty successful one.
            Assert.True(TravelMapper.CabinListToSuccess(null).HasFailed);
        }

        [Fact]
        public void Travellers_become_picker_values_with_their_age_category()
        {
            var result = TravelMapper.TravellerListToSuccess(new List<Traveller>
            {
                new Traveller { Id = 5, FirstName = "Thabo", LastName = "Nkosi", EmailAddress = "thabo@valda.test",
                    PolicyGroupId = 2, PolicyGroupName = "Staff", AgeCategory = TravellerAgeType.Child }
            });

            var traveller = Assert.Single(result.Data);
            Assert.Equal(5, traveller.Id);
            // The display value joins first and last name with one space. Email and policy group
            // name fill the second and third display values.
            Assert.Equal("Thabo Nkosi", traveller.DisplayValue);
            Assert.Equal("thabo@valda.test", traveller.SecondDisplayValue);
            Assert.Equal("Staff", traveller.ThirdDisplayValue);
            // The wire age category has to land on the same member of the platform's
            // TravellerAgeType enum.
            Assert.Equal(PlatformAgeType.Child, traveller.AgeCategory);
        }

        [Fact]
        public void Travel_session_maps_only_a_successful_outcome()
        {
            var uid = Guid.NewGuid();
            var outcome = new RequestOutcome<WireSession>
            {
                Type = OutcomeType.Success,
                Data = new WireSession { Id = 11, Uid = uid, CurrencyCode = "ZAR", TaxRate = 15m, Pcc = null }
            };

            // A null Pcc is expected to come through as an empty string.
            var ok = TravelMapper.TravelSessionToSuccess(outcome);
            Assert.True(ok.IsSuccess);
            Assert.Equal(11, ok.Data.Id);
            Assert.Equal(uid, ok.Data.Uid);
            Assert.Equal("ZAR", ok.Data.CurrencyCode);
            Assert.Equal(15m, ok.Data.TaxRate);
            Assert.Equal("", ok.Data.Pcc);

            // The same outcome is reused with only its Type changed. The failure therefore depends
            // on the outcome type alone, even though Data is still set.
            outcome.Type = OutcomeType.Error;
            var failed = TravelMapper.TravelSessionToSuccess(outcome);
            Assert.True(failed.HasFailed);
            Assert.Null(failed.Data);
        }

        // A fare of two stages (a return trip, or one with connections) prices both together, so
        // the booked cart counts its traveller fares once, whether or not the flights have parents.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void A_fare_over_two_stages_is_counted_once_in_the_cart_total(bool parented)
        {
            // One traveller fare totalling 4715 covers both flights. Counted per stage, the cart
            // total would be 9430, not the expected 4715.
            var fare = new Fare();
            fare.TravellerFares.Add(new ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air.TravellerFare { FareCostBreakdowns = { new FareCostBreakdown() } });
            fare.TravellerFares[0].FareCostBreakdowns[0].TotalFare.TotalIncl = 4715m;
            foreach (var stage in new[] { 1, 2 })
                fare.Flights.Add(new Flight { StageNumber = stage, ParentFlight = parented ? new ParentFlight { Id = stage } : null });
            // Only the session's currency and tax rate, an empty cost-center list and one air
            // search option holding the ticket are filled in. That is the context GetTravelCart is
            // given here.
            var context = new CheckoutTravelContext { TravelSession = new ValdaDor.Mobile.Platform.Models.DataModels.Travel.Session.TravelSession { CurrencyCode = "ZAR", TaxRate = 15m } };
            context.CostCenters.Value = new ObservableCollection<ValdaDor.Mobile.Platform.Models.DataModels.Shared.CostCenterAllocation>();
            var ticket = new TicketOption { System = new ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared.TravelSystem() };
            ticket.Fares.Add(fare);
            context.SearchOptions.Value = new ObservableCollection<ITravelSearchOption> { new AirTicketSearchOption { SelectedTicket = ticket } };

            var cart = new TravelCartFactory(null).GetTravelCart(new CurrentLoggedInUser(), context, new ObservableCollection<AttachmentTravel>());

            Assert.Equal(4715m, cart.Total.TotalIncl);
        }
    }
}
