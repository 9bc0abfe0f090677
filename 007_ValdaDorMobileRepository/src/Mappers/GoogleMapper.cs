/*
 * Maps Google place details, place autocomplete and geocode responses from the service layer into
 * platform data models, each wrapped in a Result. Each response type has a success mapper and a
 * failure mapper. The success mapper turns a null response into a valueless Result and otherwise
 * fills defaults for missing fields. The failure mapper only passes the failure type, exception
 * and user message through. The methods are static and share no state. The address mapper reads
 * components in list order, so the street address it builds depends on the order Google returns
 * them.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Google;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Services.Models.Google.PlaceDetails;
using ValdaDor.Mobile.Services.Models.Google.PlaceSearch;
using GeocodeModels = ValdaDor.Mobile.Services.Models.Google.Geocode;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public class GoogleMapper : BaseMapper
    {
        public static Result<GoogleAddressDetailResult> GoogleAddressDetailResultToSuccess(
            GooglePlaceDetailResult response)
        {
            // A missing Result inside the response is handled exactly like a null response.
            if (response == null ||
                response.Result == null)
                return new Result<GoogleAddressDetailResult>(false, false, null, userMessage: "Response was empty");

            var addressDetailsResult =
                new GoogleAddressDetailResult
                {
                    PlaceId = response.Result.PlaceId ?? ""
                };

            // Missing geometry or location yields 0 for the coordinate, which cannot be told apart
            // from a real point at latitude or longitude 0.
            addressDetailsResult.Latitude = response.Result.Geometry?.Location?.Lat ?? 0;
            addressDetailsResult.Longitude = response.Result.Geometry?.Location?.Lng ?? 0;

            if (response.Result.AddressComponents != null)
            {
                // Each component fills only the field of the first type in this else-if chain that
                // it contains, so a component listing several types sets one field. Components
                // with null Types are skipped.
                foreach (var item in response.Result.AddressComponents)
                    if (item.Types != null && item.Types.Contains("street_number"))
                    {
                        // The street number starts the street address with a trailing space, and a
                        // later route component is appended to it. For example, street_number "12"
                        // followed by route "Main Rd" gives "12 Main Rd". A route that comes
                        // before the number is overwritten here.
                        addressDetailsResult.StreetAddress = item.LongName + " ";
                    }
                    else if (item.Types != null && item.Types.Contains("route"))
                    {
                        addressDetailsResult.StreetAddress += item.LongName;
                    }
                    else if (item.Types != null && item.Types.Contains("sublocality"))
                    {
                        addressDetailsResult.Suburb = item.LongName ?? "";
                    }
                    else if (item.Types != null && item.Types.Contains("locality"))
                    {
                        addressDetailsResult.City = item.LongName ?? "";
                    }
                    else if (item.Types != null && item.Types.Contains("administrative_area_level_1"))
                    {
                        addressDetailsResult.Province = item.LongName ?? "";
                    }
                    else if (item.Types != null && item.Types.Contains("country"))
                    {
                        // Country is the only component that uses both names: ShortName for the
                        // code and LongName for the display name.
                        addressDetailsResult.CountryCode = item.ShortName ?? "";
                        addressDetailsResult.CountryName = item.LongName ?? "";
                    }
                    else if (item.Types != null && item.Types.Contains("postal_code"))
                    {
                        addressDetailsResult.PostalCode = item.LongName ?? "";
                    }
            }

            return new Result<GoogleAddressDetailResult>(true, true, addressDetailsResult, "");
        }

        public static Result<GoogleAddressDetailResult> GoogleAddressDetailResultToFailure(FailureType failureType,
            Exception exception = null, string userMessage = "")
        {
            return new Result<GoogleAddressDetailResult>(false, false, null, userMessage: userMessage, failureType: failureType,
                exception: exception);
        }

        public static Result<List<GoogleSearchResult>> GoogleSearchResultToSuccess(GooglePlaceSearchResult response)
        {
            if (response == null)
                return new Result<List<GoogleSearchResult>>(false, false, null, userMessage: "Response was empty");

            var searchResultResult = new List<GoogleSearchResult>();
            // Ids are 1-based positions in the predictions list, so the third prediction gets Id
            // 3.
            var counter = 0;

            // Null Predictions produce a successful Result holding an empty list, not a failure.
            if (response.Predictions != null)
                foreach (var item in response.Predictions)
                {
                    counter++;
                    var id = new GoogleSearchResult
                    {
                        PlaceId = item.PlaceId ?? "",
                        DisplayValue = item.Description ?? "",
                        Id = counter
                    };
                    searchResultResult.Add(id);
                }

            return new Result<List<GoogleSearchResult>>(true, true, searchResultResult, "");
        }

        public static Result<List<GoogleSearchResult>> GoogleSearchResultToFailure(FailureType failureType,
            Exception exception = null, string userMessage = "")
        {
            return new Result<List<GoogleSearchResult>>(false, false, null, userMessage: userMessage, failureType: failureType,
                exception: exception);
        }

        public static Result<List<GoogleGeocodeResult>> GoogleGeocodeResultToSuccess(GeocodeModels.GoogleGeocodeResult response)
        {
            if (response == null)
                return new Result<List<GoogleGeocodeResult>>(false, false, null, userMessage: "Response was empty");

            var geocodeResults = new List<GoogleGeocodeResult>();

            // Each geocode result becomes one entry, in the same order. Null Results yields an
            // empty successful list.
            if (response.Results != null)
                foreach (var item in response.Results)
                {
                    var googleGeocodeResult = new GoogleGeocodeResult
                    {
                        PlaceId = item.PlaceId ?? "",

                        Latitude = item.Geometry?.Location?.Lat ?? 0,
                        Longitude = item.Geometry?.Location?.Lng ?? 0
                    };

                    geocodeResults.Add(googleGeocodeResult);
                }

            return new Result<List<GoogleGeocodeResult>>(true, true, geocodeResults, "");
        }

        public static Result<List<GoogleGeocodeResult>> GoogleGeocodeResultToFailure(FailureType failureType,
            Exception exception = null, string userMessage = "")
        {
            return new Result<List<GoogleGeocodeResult>>(false, false, null, userMessage: userMessage, failureType: failureType,
                exception: exception);
        }
    }
}
