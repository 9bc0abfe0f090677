/*
 * A place with free-text lines, a country as code and name, and optional coordinates. Latitude and
 * Longitude are null when unknown, and GooglePlaceId can hold an id from the place lookups.
 */
namespace ValdaDor.Mobile.Services.Models.Travel.Shared
{
    public class Address
    {
        public string Name { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string CountryCode { get; set; }
        public string Country { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string GooglePlaceId { get; set; }
    }
}
