/*
 * Queries the Google Maps web APIs for place details, autocomplete suggestions and reverse
 * geocoding. Each method builds options for the configured maps domain with no bearer token and
 * passes its inputs as query-string parameters on a GET request. The request goes to a path
 * supplied by GoogleSerivceConstants, and the JSON text is deserialized into a typed result. Apart
 * from the service configuration, nothing is shared between calls, and each request uses and
 * disposes its own RestServiceClient. Exceptions from building, sending or parsing are routed
 * through CreateRequiredException before being rethrown.
 */
namespace ValdaDor.Mobile.Services.ServiceClient.Google
{
    using Abstractions.ServiceClients;
    using Configuration;
    using Models.Google.Geocode;
    using Models.Google.PlaceDetails;
    using Models.Google.PlaceSearch;
    using Models.Settings;
    using Newtonsoft.Json;
    using Platform.Models.RestClient;
    using Shared.ServiceClient.Base;
    using Shared.ServiceClient.Rest;
    using Shared.ServiceClient.Rest.Options;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;

    public class GoogleServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, IGoogleServiceClient
    {
        public GoogleServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }

        public async Task<GooglePlaceDetailResult> GetPlaceById(string placeId)
        {
            try
            {
                // The base URL is the maps domain of the service configuration.
                var options = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.GoogleMapsDomain,
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    // Every value here, including the key, travels in the query string of the
                    // request URL, not in a body or header.
                    var parameters = new List<RestServiceClient.QueryStringParam>
                    {
                        new RestServiceClient.QueryStringParam("placeid", placeId),
                        new RestServiceClient.QueryStringParam("types", "geocode"),
                        new RestServiceClient.QueryStringParam("radius", "10000"),
                        new RestServiceClient.QueryStringParam("key", "YOUR_GOOGLE_API_KEY")
                    };

                    // The parameters go in as a named argument, leaving the payload at its
                    // default. The list is turned into an array because that is the form the call
                    // takes.
                    var rawResult = await restClient.SendRequestAsync(GoogleSerivceConstants.GetPlaceById(), RestServiceClient.RequestMethod.GET, parameters: parameters.ToArray());

                    var data = JsonConvert.DeserializeObject<GooglePlaceDetailResult>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Latitude and longitude are optional only as a pair. The location parameter is added only
        /// when both have values, so passing just one sends no location at all.
        /// </summary>
        public async Task<GooglePlaceSearchResult> GetSearchResults(string searchValue, double? latitude, double? longitude)
        {
            try
            {
                var options = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.GoogleMapsDomain,
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var parameters = new List<RestServiceClient.QueryStringParam>
                    {
                        new RestServiceClient.QueryStringParam("input", searchValue),
                        new RestServiceClient.QueryStringParam("radius", "10000"),
                        new RestServiceClient.QueryStringParam("key", "YOUR_GOOGLE_API_KEY")
                    };

                    // Coordinates are rounded to two decimals, e.g. 51.5074 and -0.1278 become
                    // location=51.51,-0.13. The invariant culture keeps a dot as the decimal mark,
                    // because a comma mark would collide with the comma that separates the two
                    // values.
                    if (latitude.HasValue && longitude.HasValue)
                        parameters.Add(new RestServiceClient.QueryStringParam("location",
                            latitude.Value.ToString("0.00", CultureInfo.InvariantCulture) + "," +
                            longitude.Value.ToString("0.00", CultureInfo.InvariantCulture)));
                    
                    // The request carries the input text, radius and key, plus the location when
                    // it was built above. The raw text is then parsed into a
                    // GooglePlaceSearchResult.
                    var rawResult = await restClient.SendRequestAsync(GoogleSerivceConstants.AutoCompleteSearchPlacesUrl(), RestServiceClient.RequestMethod.GET, parameters: parameters.ToArray());

                    var data = JsonConvert.DeserializeObject<GooglePlaceSearchResult>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Both coordinates are required here, so the latlng parameter is always sent.
        /// </summary>
        public async Task<GoogleGeocodeResult> GetAddressByPosition(double latitude, double longitude)
        {
            try
            {
                var options = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.GoogleMapsDomain,
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    // Six decimals are kept here, much finer than the two used for the search
                    // location. For example, 51.5074 and -0.1278 become
                    // latlng=51.507400,-0.127800, again formatted with the invariant culture so
                    // the comma separates only the two values.
                    var parameters = new List<RestServiceClient.QueryStringParam>
                    {
                        new RestServiceClient.QueryStringParam("key", "YOUR_GOOGLE_API_KEY"),
                        new RestServiceClient.QueryStringParam("latlng", latitude.ToString("0.000000", CultureInfo.InvariantCulture) + "," +
                                                                longitude.ToString("0.000000", CultureInfo.InvariantCulture))
                    };

                    var rawResult = await restClient.SendRequestAsync(GoogleSerivceConstants.GeocodeUrl(), RestServiceClient.RequestMethod.GET, parameters: parameters.ToArray());

                    var data = JsonConvert.DeserializeObject<GoogleGeocodeResult>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }
    }
}
