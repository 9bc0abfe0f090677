// Stand-in for the maps place and geocode services (place/autocomplete/json, place/details/json
// and geocode/json under maps/api/): matches the seed's places by name and address, and finds the
// nearest place to a position. It checks no API key.
using ValdaDor.Mobile.Services.Models.Google.PlaceSearch;
using Details = ValdaDor.Mobile.Services.Models.Google.PlaceDetails;
using Geocode = ValdaDor.Mobile.Services.Models.Google.Geocode;

namespace BackendServer
{
    public static class GoogleEndpoints
    {
        public static void Map(WebApplication app, Store store)
        {
            var api = app.MapGroup("/maps/api/place");

            app.MapGet("/maps/api/geocode/json", (string latlng) =>
            {
                if (!TryPosition(latlng, out var lat, out var lng)) return Http.Json(new Geocode.GoogleGeocodeResult { Status = "INVALID_REQUEST", Results = new List<Geocode.Result>() });
                // Reverse geocoding here gives at most one result: the nearest seed place, and
                // only if it lies under 50 km from the position. The maps geocode service instead
                // returns a list of addresses for the position.
                var nearest = store.Seed.Places.OrderBy(p => Distance(lat, lng, p.Latitude, p.Longitude)).Take(1).Where(p => Distance(lat, lng, p.Latitude, p.Longitude) < 50);
                var results = nearest.Select(p => new Geocode.Result
                {
                    FormattedAddress = p.Address, PlaceId = p.PlaceId, Types = p.Types,
                    AddressComponents = Components(p).Select(c => new Geocode.AddressComponent { LongName = c.Long, ShortName = c.Short, Types = c.Types }).ToList(),
                    Geometry = new Geocode.Geometry { Location = new Geocode.Location { Lat = p.Latitude, Lng = p.Longitude }, LocationType = "ROOFTOP" }
                }).ToList();
                return Http.Json(new Geocode.GoogleGeocodeResult { Status = results.Count == 0 ? "ZERO_RESULTS" : "OK", Results = results });
            });

            api.MapGet("/autocomplete/json", (string input, string location) =>
            {
                if (string.IsNullOrWhiteSpace(input)) return Http.Json(new GooglePlaceSearchResult { Status = "INVALID_REQUEST", Predictions = new List<Prediction>() });
                var origin = TryPosition(location, out var oLat, out var oLng);
                var matches = store.Seed.Places.Where(p => Http.Matches(input, p.Name, p.Address))
                    .OrderBy(p => origin ? Distance(oLat, oLng, p.Latitude, p.Longitude) : 0).ToList();
                var predictions = matches.Select(p =>
                {
                    var offset = Math.Max(0, p.Name.IndexOf(input.Trim(), StringComparison.OrdinalIgnoreCase));
                    var secondary = $"{p.Street}, {p.City}, {p.Country}";
                    // Each term's Offset here is its index in the list (0 to 3). The maps service
                    // gives the term's character position in the description instead.
                    return new Prediction
                    {
                        Description = $"{p.Name}, {secondary}", PlaceId = p.PlaceId, Reference = p.PlaceId, Types = p.Types,
                        MatchedSubstrings = new List<MatchedSubstring> { new MatchedSubstring { Offset = offset, Length = input.Trim().Length } },
                        StructuredFormatting = new StructuredFormatting { MainText = p.Name, SecondaryText = secondary, MainTextMatchedSubstrings = new List<MainTextMatchedSubstring> { new MainTextMatchedSubstring { Offset = offset, Length = input.Trim().Length } } },
                        Terms = new[] { p.Name, p.Street, p.City, p.Country }.Select((t, i) => new Term { Value = t, Offset = i }).ToList()
                    };
                }).ToList();
                return Http.Json(new GooglePlaceSearchResult { Status = predictions.Count == 0 ? "ZERO_RESULTS" : "OK", Predictions = predictions });
            });

            api.MapGet("/details/json", (string placeid) =>
            {
                var place = store.Seed.Places.FirstOrDefault(p => p.PlaceId == placeid);
                if (place == null) return Http.Json(new Details.GooglePlaceDetailResult { Status = "NOT_FOUND", HtmlAttributions = new List<object>() });
                // UtcOffset is fixed at 120 minutes for every place, where the service gives each
                // place's own offset. AdrAddress is the plain address rather than adr microformat
                // markup.
                return Http.Json(new Details.GooglePlaceDetailResult
                {
                    Status = "OK",
                    HtmlAttributions = new List<object>(),
                    Result = new Details.Result
                    {
                        Name = place.Name, PlaceId = place.PlaceId, Reference = place.PlaceId, FormattedAddress = place.Address, Vicinity = $"{place.Street}, {place.City}", Types = place.Types, UtcOffset = 120,
                        AdrAddress = place.Address,
                        AddressComponents = Components(place).Select(c => new Details.AddressComponent { LongName = c.Long, ShortName = c.Short, Types = c.Types }).ToList(),
                        Geometry = new Details.Geometry { Location = new Details.Location { Lat = place.Latitude, Lng = place.Longitude } }
                    }
                });
            });
        }

        private static IEnumerable<(string Long, string Short, List<string> Types)> Components(SeedPlace place)
        {
            yield return (place.Street, place.Street, new List<string> { "route" });
            yield return (place.Suburb, place.Suburb, new List<string> { "sublocality", "political" });
            yield return (place.City, place.City, new List<string> { "locality", "political" });
            yield return (place.Province, place.Province, new List<string> { "administrative_area_level_1", "political" });
            yield return (place.Country, place.CountryCode, new List<string> { "country", "political" });
            yield return (place.PostalCode, place.PostalCode, new List<string> { "postal_code" });
        }

        private static bool TryPosition(string location, out double lat, out double lng)
        {
            lat = lng = 0;
            var parts = (location ?? "").Split(',');
            return parts.Length == 2 && double.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lat)
                && double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lng);
        }

        /// <summary>Distance in kilometres between two positions.</summary>
        private static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            double Rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lng2 - lng1) / 2), 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
