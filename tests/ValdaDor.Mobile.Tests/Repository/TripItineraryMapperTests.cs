/*
 * Checks that TripItineraryMapper turns wire-side trip overviews and transfer updates into
 * platform models, wrapped in a result with IsSuccess, HasFailed and Data. Each test builds its
 * input list in memory, calls a single mapper method and compares the mapped fields one by one. No
 * server or shared state is used, so the tests can run in any order.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Services.Models.Shared;
using Xunit;
using PlatformStatus = ValdaDor.Mobile.Platform.Models.Enums.StatusTypes.CartStatusType;
using PlatformUpdateType = ValdaDor.Mobile.Platform.Models.Enums.TransferUpdateType;
using Wire = ValdaDor.Mobile.Services.Models.Travel;
using WireStatus = ValdaDor.Mobile.Services.Models.Enums.StatusTypes.CartStatusType;
using WireUpdateType = ValdaDor.Mobile.Services.Models.Enums.TransferUpdateType;

namespace ValdaDor.Mobile.Tests.Repository
{
    public class TripItineraryMapperTests
    {
        [Fact]
        public void Trips_take_their_status_from_the_status_id_and_keep_their_counts()
        {
            var cartGuid = Guid.NewGuid();
            // The second overview has no CartStatus object, only a StatusId, so the asserts on
            // Data[1] check the status the mapper builds from StatusId alone.
            var result = TripItineraryMapper.TripListResponseModelToSuccess(new List<Wire.Itinerary.TravelCartOverview>
            {
                new Wire.Itinerary.TravelCartOverview
                {
                    CartId = 31, CartGuid = cartGuid, CartReference = "TR-31", CartName = "Joburg to Durban",
                    StatusId = (int)WireStatus.Approval,
                    CartStatus = new Status<WireStatus> { Type = WireStatus.Approval, Description = "Awaiting approval", Colour = "#F5A623" },
                    FirstTravelDate = new DateTime(2026, 2, 1), LastTravelDate = new DateTime(2026, 2, 3),
                    FlightCount = 2, HotelCount = 1, TravellersCount = 1
                },
                new Wire.Itinerary.TravelCartOverview { CartId = 32, StatusId = (int)WireStatus.Open, CartStatus = null }
            });

            Assert.True(result.IsSuccess);
            var trip = result.Data[0];
            Assert.Equal(31, trip.CartId);
            Assert.Equal(cartGuid, trip.CartGuid);
            Assert.Equal("TR-31", trip.CartReference);
            // The wire and platform status enums are separate types, so this checks that the
            // mapper translates Approval across to the platform enum.
            Assert.Equal(PlatformStatus.Approval, trip.CartStatus.Type);
            Assert.Equal("Awaiting approval", trip.CartStatus.Description);
            Assert.Equal(2, trip.FlightCount);
            Assert.Equal(1, trip.HotelCount);
            Assert.Equal(PlatformStatus.Open, result.Data[1].CartStatus.Type);
            // With CartStatus null, the description comes out as an empty string and not as null.
            Assert.Equal("", result.Data[1].CartStatus.Description);
        }

        [Fact]
        public void Trip_list_fails_only_without_a_response()
        {
            // A null list is the only failing input here. An empty list succeeds with an empty
            // Data, so "no trips" and "no response" are told apart only through HasFailed.
            Assert.True(TripItineraryMapper.TripListResponseModelToSuccess(null).HasFailed);
            var empty = TripItineraryMapper.TripListResponseModelToSuccess(new List<Wire.Itinerary.TravelCartOverview>());
            Assert.True(empty.IsSuccess);
            Assert.Empty(empty.Data);
        }

        [Fact]
        public void Transfer_updates_carry_the_driver_position_and_type()
        {
            var result = TripItineraryMapper.TransferUpdateListToSuccess(new List<Wire.Transfer.TransferUpdate>
            {
                new Wire.Transfer.TransferUpdate
                {
                    // Latitude and longitude are compared exactly as doubles, so the mapper must
                    // copy them without rounding.
                    Id = 900, Type = WireUpdateType.DriverLocationChanged, DriverName = "Sipho",
                    DriverLatitude = -26.13, DriverLongitude = 28.24, CartId = 31, ItemNumber = 2, TripReference = "TR-31"
                }
            });

            var update = Assert.Single(result.Data);
            Assert.Equal(PlatformUpdateType.DriverLocationChanged, update.Type);
            Assert.Equal("Sipho", update.DriverName);
            Assert.Equal(-26.13, update.DriverLatitude);
            Assert.Equal(28.24, update.DriverLongitude);
            Assert.Equal((short)2, update.ItemNumber);
            // A null transfer list fails, in the same way as a null trip list.
            Assert.True(TripItineraryMapper.TransferUpdateListToSuccess(null).HasFailed);
        }
    }
}
