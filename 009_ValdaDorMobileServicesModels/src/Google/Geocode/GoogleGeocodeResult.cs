/*
 * Deserializes a geocoding JSON response through Newtonsoft.Json, where each JsonProperty
 * attribute maps a snake_case JSON name onto a PascalCase property. The root holds a status
 * string, an optional plus code and a list of results, each with address parts, a formatted
 * address, geometry, a place id and type tags. A JSON field that is absent leaves its property at
 * the default: null for strings, lists and objects, or 0 for coordinates.
 */
using System.Collections.Generic;
using System.Security;

namespace ValdaDor.Mobile.Services.Models.Google.Geocode
{
    public class GoogleGeocodeResult
    {
        [Newtonsoft.Json.JsonProperty("plus_code")]
        public PlusCode PlusCode { get; set; }

        [Newtonsoft.Json.JsonProperty("results")]
        public List<Result> Results { get; set; }

        [Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; }
    }

    /// <summary>
    /// Result, Geometry, Location and the other helper classes here share names with those in the
    /// place-details namespace, so importing both namespaces makes these names ambiguous.
    /// </summary>
    public class Result
    {
        [Newtonsoft.Json.JsonProperty("address_components")]
        public List<AddressComponent> AddressComponents { get; set; }

        [Newtonsoft.Json.JsonProperty("formatted_address")]
        public string FormattedAddress { get; set; }

        [Newtonsoft.Json.JsonProperty("geometry")]
        public Geometry Geometry { get; set; }

        [Newtonsoft.Json.JsonProperty("place_id")]
        public string PlaceId { get; set; }

        [Newtonsoft.Json.JsonProperty("types")]
        public List<string> Types { get; set; }

        [Newtonsoft.Json.JsonProperty("plus_code")]
        public PlusCode PlusCode { get; set; }
    }

    public class AddressComponent
    {
        [Newtonsoft.Json.JsonProperty("long_name")]
        public string LongName { get; set; }

        [Newtonsoft.Json.JsonProperty("short_name")]
        public string ShortName { get; set; }

        [Newtonsoft.Json.JsonProperty("types")]
        public List<string> Types { get; set; }
    }

    public class Geometry
    {
        /// <summary>
        /// Bounds and Viewport both describe a box by its northeast and southwest corners.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("bounds")]
        public Bounds Bounds { get; set; }

        [Newtonsoft.Json.JsonProperty("location")]
        public Location Location { get; set; }

        [Newtonsoft.Json.JsonProperty("location_type")]
        public string LocationType { get; set; }

        [Newtonsoft.Json.JsonProperty("viewport")]
        public Viewport Viewport { get; set; }
    }

    public class Bounds
    {
        [Newtonsoft.Json.JsonProperty("northeast")]
        public Northeast Northeast { get; set; }

        [Newtonsoft.Json.JsonProperty("southwest")]
        public Southwest Southwest { get; set; }
    }

    /// <summary>
    /// Northeast, Southwest and Location each hold a latitude and a longitude as doubles.
    /// </summary>
    public class Northeast
    {
        [Newtonsoft.Json.JsonProperty("lat")]
        public double Lat { get; set; }

        [Newtonsoft.Json.JsonProperty("lng")]
        public double Lng { get; set; }
    }

    public class Southwest
    {
        [Newtonsoft.Json.JsonProperty("lat")]
        public double Lat { get; set; }

        [Newtonsoft.Json.JsonProperty("lng")]
        public double Lng { get; set; }
    }

    public class Location
    {
        [Newtonsoft.Json.JsonProperty("lat")]
        public double Lat { get; set; }

        [Newtonsoft.Json.JsonProperty("lng")]
        public double Lng { get; set; }
    }


    public class Viewport
    {
        [Newtonsoft.Json.JsonProperty("northeast")]
        public Northeast Northeast { get; set; }

        [Newtonsoft.Json.JsonProperty("southwest")]
        public Southwest Southwest { get; set; }
    }

    /// <summary>
    /// Only the global code is mapped here, so any other plus code field in the JSON is ignored on
    /// reading.
    /// </summary>
    public class PlusCode
    {
        [Newtonsoft.Json.JsonProperty("global_code")]
        public string GlobalCode { get; set; }
    }
}
