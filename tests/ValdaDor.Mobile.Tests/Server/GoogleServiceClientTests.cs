/*
 * Checks the place-search client against the shared server. A name search gives one prediction,
 * and its PlaceId is then looked up directly and found again by a reverse lookup of its
 * coordinates. An unknown place id comes back with Status NOT_FOUND rather than as an exception.
 */
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.ServiceClient.Google;
using Xunit;

namespace ValdaDor.Mobile.Tests.Server
{
    [Collection("Server")]
    public class GoogleServiceClientTests
    {
        private readonly ServerFixture _server;

        public GoogleServiceClientTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public async Task PlacesAreFoundByNameAndPosition()
        {
            var google = new GoogleServiceClient(_server.Configuration);
            var found = await google.GetSearchResults("Sandton", null, null);
            var placeId = Assert.Single(found.Predictions).PlaceId;
            Assert.Equal("Sandton City", (await google.GetPlaceById(placeId)).Result.Name);
            Assert.Equal(placeId, (await google.GetAddressByPosition(-26.108, 28.053)).Results.First().PlaceId);
            Assert.Equal("NOT_FOUND", (await google.GetPlaceById("no-such-place")).Status);
        }
    }
}
