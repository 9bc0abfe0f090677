/*
 * Deserializes a place autocomplete JSON response with Newtonsoft.Json: a status string and a list
 * of predictions, each carrying a description, place id, reference, type tags, the matched parts
 * of the description and a main and secondary text split.
 */
using System.Collections.Generic;

namespace ValdaDor.Mobile.Services.Models.Google.PlaceSearch
{
    public class GooglePlaceSearchResult
    {
        [Newtonsoft.Json.JsonProperty("predictions")]
        public List<Prediction> Predictions { get; set; }

        [Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; }
    }

    public class Prediction
    {
        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Each matched substring marks a span by offset and length; for "Paris, France", offset 0
        /// and length 5 cover "Paris".
        /// </summary>
        [Newtonsoft.Json.JsonProperty("matched_substrings")]
        public List<MatchedSubstring> MatchedSubstrings { get; set; }

        [Newtonsoft.Json.JsonProperty("place_id")]
        public string PlaceId { get; set; }

        [Newtonsoft.Json.JsonProperty("reference")]
        public string Reference { get; set; }

        [Newtonsoft.Json.JsonProperty("structured_formatting")]
        public StructuredFormatting StructuredFormatting { get; set; }

        [Newtonsoft.Json.JsonProperty("terms")]
        public List<Term> Terms { get; set; }

        [Newtonsoft.Json.JsonProperty("types")]
        public List<string> Types { get; set; }
    }

    public class MatchedSubstring
    {
        [Newtonsoft.Json.JsonProperty("length")]
        public int Length { get; set; }

        [Newtonsoft.Json.JsonProperty("offset")]
        public int Offset { get; set; }
    }

    public class StructuredFormatting
    {
        [Newtonsoft.Json.JsonProperty("main_text")]
        public string MainText { get; set; }

        /// <summary>
        /// Main text matches have the same offset and length shape as MatchedSubstring but use a
        /// separate class.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("main_text_matched_substrings")]
        public List<MainTextMatchedSubstring> MainTextMatchedSubstrings { get; set; }

        [Newtonsoft.Json.JsonProperty("secondary_text")]
        public string SecondaryText { get; set; }
    }

    public class MainTextMatchedSubstring
    {
        [Newtonsoft.Json.JsonProperty("length")]
        public int Length { get; set; }

        [Newtonsoft.Json.JsonProperty("offset")]
        public int Offset { get; set; }
    }

    /// <summary>
    /// A term pairs a piece of text with its offset and has no length field; its length is taken
    /// from the value string itself.
    /// </summary>
    public class Term
    {
        [Newtonsoft.Json.JsonProperty("offset")]
        public int Offset { get; set; }

        [Newtonsoft.Json.JsonProperty("value")]
        public string Value { get; set; }
    }
}
