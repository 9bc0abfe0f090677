/*
 * A location from the master list, with its name, code, country and city, its locality and type,
 * and longitude and latitude that may be null.
 */
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Master
{
    public class MasterLocation
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string CountryCode { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public Locality Locality { get; set; }
        public LocationType Type { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
    }
}
