/*
 * Deserializes a place-details JSON response with Newtonsoft.Json, each JsonProperty naming the
 * JSON field for its property. Unlike the geocode model, the root holds one Result rather than a
 * list, alongside a status string and HTML attributions. The result adds a name, icon, URL,
 * vicinity, UTC offset and an adr_address string to the address parts, geometry and plus code.
 */
using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Google.PlaceDetails
{
    public class GooglePlaceDetailResult
    {
        /// <summary>
        /// Attributions are typed as plain objects, so each item is whatever Newtonsoft produces
        /// for its JSON value, such as a string or a JObject.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("html_attributions")]
        public List<object> HtmlAttributions { get; set; }

        [Newtonsoft.Json.JsonProperty("result")]
        public Result Result { get; set; }

        [Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; }
    }

    /// <summary>
    /// These classes reuse names from the geocode namespace with different members, so code
    /// referring to both must qualify them by namespace.
    /// </summary>
    public class Result
    {
        [Newtonsoft.Json.JsonProperty("address_components")]
        public List<AddressComponent> AddressComponents { get; set; }

        [Newtonsoft.Json.JsonProperty("adr_address")]
        public string AdrAddress { get; set; }

        [Newtonsoft.Json.JsonProperty("formatted_address")]
        public string FormattedAddress { get; set; }

        [Newtonsoft.Json.JsonProperty("geometry")]
        public Geometry Geometry { get; set; }

        [Newtonsoft.Json.JsonProperty("icon")]
        public string Icon { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("place_id")]
        public string PlaceId { get; set; }

        [Newtonsoft.Json.JsonProperty("plus_code")]
        public PlusCode PlusCode { get; set; }

        [Newtonsoft.Json.JsonProperty("reference")]
        public string Reference { get; set; }

        [Newtonsoft.Json.JsonProperty("types")]
        public List<string> Types { get; set; }

        [Newtonsoft.Json.JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// The UTC offset is an int, so a missing field reads as 0 and cannot be told apart from a
        /// real zero offset.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("utc_offset")]
        public int UtcOffset { get; set; }

        [Newtonsoft.Json.JsonProperty("vicinity")]
        public string Vicinity { get; set; }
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

    /// <summary>
    /// Geometry here maps only location and viewport, without the bounds and location type of the
    /// geocode version.
    /// </summary>
    public class Geometry
    {
        [Newtonsoft.Json.JsonProperty("location")]
        public Location Location { get; set; }

        [Newtonsoft.Json.JsonProperty("viewport")]
        public Viewport Viewport { get; set; }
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

    public class PlusCode
    {
        /// <summary>
        /// This plus code maps compound_code as well as global_code.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("compound_code")]
        public string CompoundCode { get; set; }

        [Newtonsoft.Json.JsonProperty("global_code")]
        public string GlobalCode { get; set; }
    }
}
