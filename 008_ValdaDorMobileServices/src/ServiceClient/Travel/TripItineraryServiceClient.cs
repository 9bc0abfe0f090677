/*
 * Wraps the trip itinerary REST endpoints for the mobile app. Every public method builds new
 * client options from the configured domain, with the session Guid sent as a "Travel-UID" header,
 * and opens a RestServiceClient in a using block. It then sends one request whose path comes from
 * TravelServiceConstants and turns the reply body into a result, mostly with Json.NET. Methods
 * share only the injected configuration and the static RestServiceFactory handler and logging
 * switch, so they can be called in any order. Any exception, including one raised while building
 * the options, goes through CreateRequiredException and the returned exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Travel.Itinerary;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Travel.Transfer;
using ValdaDor.Mobile.Services.Models.Settings;

namespace ValdaDor.Mobile.Services.ServiceClient.Travel
{
    public class TripItineraryServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, ITripItineraryServiceClient
    {

        #region Constructor

        /// <summary>
        /// The configuration goes to the base class, which exposes it as ServiceConfiguration;
        /// every call reads ValdaDorDomain from it as the base URL.
        /// </summary>
        public TripItineraryServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// The two flags and daysToGoBack are passed straight into the request path with no checks
        /// here, so out-of-range values reach the server unchanged.
        /// </summary>
        public async Task<List<TravelCartOverview>> GetItineraryTripList(Guid sessionGuid, bool includeFutureTrips,
            bool includePastTrips, int daysToGoBack)
        {
            // The try covers option building as well as the request, so a failure in
            // RestServiceFactory.HttpHandler() is also converted by CreateRequiredException.
            try
            {
                //Server Configurations
                var serverOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionGuid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                // The client is disposed when the block exits, after the awaited reply has been
                // read and parsed.
                using (var restClient = new RestServiceClient(serverOptions))
                {
                    // Only a path is given, so the HTTP method and body are left to
                    // RestServiceClient's defaults.
                    var rawResult =  await restClient.SendRequestAsync(TravelServiceConstants.GetTripList(includeFutureTrips, includePastTrips, daysToGoBack)) ;

                    // If the body is the JSON literal null, Json.NET returns null rather than an
                    // empty list, so callers must handle null.
                    List<TravelCartOverview> tripData =
                        JsonConvert.DeserializeObject<List<TravelCartOverview>>(rawResult);


                    return tripData;
                }
            }
            catch (Exception e)
            {
                // Callers receive whatever exception the base class builds from e, not e itself.
                throw CreateRequiredException(e);
            }

        }


        /// <summary>
        /// A list of TravelCart is returned even though one cartGuid is asked for;
        /// includeFilePayload is forwarded into the path.
        /// </summary>
        public async Task<List<TravelCart>> GetTripListDetails(Guid sessionGuid, bool includeFilePayload, Guid cartGuid)
        {
            try
            {
                //Server Configurations
                var serverOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionGuid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(serverOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(TravelServiceConstants.GetTripDetails(includeFilePayload, cartGuid));

                    List<TravelCart> tripData =
                        JsonConvert.DeserializeObject<List<TravelCart>>(rawResult);

                    return tripData;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Takes no filters beyond the session; the path comes from GetFutureTripDetails with no
        /// arguments.
        /// </summary>
        public async Task<List<TravelCartSummary>> GetFutureTripDetails(Guid sessionGuid)
        {
             try
             {
                 //Server Configurations
                 var serverOptions = new ClientServiceOptions
                 {
                     BaseUrl = ServiceConfiguration.ValdaDorDomain,
                     AuthOptions = new ClientAuthOptions
                     {
                         Headers = new[]
                         {
                             new Header("Travel-UID", sessionGuid.ToString())
                         }
                     },
                     CustomClientHandler = RestServiceFactory.HttpHandler(),
                     EnableLogging = RestServiceFactory.EnableConsoleLogging
                 };

                 using (var restClient = new RestServiceClient(serverOptions))
                 {
                     var rawResult = await restClient.SendRequestAsync
                         (TravelServiceConstants.GetFutureTripDetails());

                     List<TravelCartSummary> tripData =
                         JsonConvert.DeserializeObject<List<TravelCartSummary>>(rawResult);

                     return tripData;
                 }
             }
             catch (Exception e)
             {
                 throw CreateRequiredException(e);
             }
        }

        /// <summary>
        /// The item is addressed by the numeric cartId plus itemNumber rather than the cart Guid.
        /// </summary>
        public async Task<List<FileTravelAttachmentDetail>> GetTripDocuments(Guid sessionGuid, int cartId, int itemNumber, bool includeFilePayload)
        {
            try
            {
                //Server Configurations
                var serverOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionGuid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(serverOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(TravelServiceConstants.GetTripAttachments(cartId, itemNumber, includeFilePayload));

                    List<FileTravelAttachmentDetail> tripData =
                        JsonConvert.DeserializeObject<List<FileTravelAttachmentDetail>>(rawResult);


                    return tripData;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }


        /// <summary>
        /// Uploads one file as multipart form data; the caller supplies the FileStream, and this
        /// method does not close it itself.
        /// </summary>
        public async Task<int> AddTripDocument(Guid sessionGuid, Guid cartGuid, int cartId, int itemNumber, short attachmentTypeId, FileStream file)
        {
            try
            {
                //Server Configurations
                var serverOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionGuid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(serverOptions))
                { 
                    // The key "file" becomes the form field name under which the stream is sent.
                    var streamContent = new Dictionary<string, FileStream>
                    {
                        {"file", file}
                    };

                    // The null first argument means no plain form fields are added, only the file
                    // part.
                    var payload = new RestServiceClient.MultiPartFormContentPayload(null, streamContent);

                    // The route combines the cart Guid, numeric cart id, item number and
                    // attachment type, and is sent as a POST.
                    var rawResult = await restClient.SendRequestAsync(TravelServiceConstants.AddTripAttachment(cartGuid, cartId, itemNumber, attachmentTypeId), RestServiceClient.RequestMethod.POST, payload);

                    // The reply body must be a bare JSON integer; for example a body of 42 yields
                    // 42, while a non-integer body makes Json.NET throw, which the catch below
                    // converts.
                    int tripData =
                        JsonConvert.DeserializeObject<int>(rawResult);

                    return tripData;

                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Returns whether the server reported a positive count after the DELETE request.
        /// </summary>
        public async Task<bool> DeleteDocument(Guid sessionGuid, Guid cartGuid, int cartId, int itemNumber, int attachmentId)
        {
            try
            {
                //Server Configurations
                var serverOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionGuid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(serverOptions))
                {
                  
                    // No payload is sent with the DELETE.
                    var rawResult = await restClient.SendRequestAsync
                        (TravelServiceConstants.DeleteTripAttachment(cartGuid, cartId, itemNumber, attachmentId), RestServiceClient.RequestMethod.DELETE, null);

                    // A null body gives false; "1" gives true and "0" gives false; a body that is
                    // not an integer, such as an empty string, makes int.Parse throw a
                    // FormatException, which the catch converts instead of returning false.
                    return rawResult != null && int.Parse(rawResult) > 0;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }


        /// <summary>
        /// Transfer updates are looked up by cart Guid and item number only, without the numeric
        /// cart id that the attachment calls use.
        /// </summary>
        public async Task<List<TransferUpdate>> GetTransferUpdates(Guid sessionGuid, Guid cartGuid, int itemNumber)
        {
            try
            {
                //Server Configurations
                var serverOptions = new ClientServiceOptions
                {
                    BaseUrl = ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new[]
                        {
                            new Header("Travel-UID", sessionGuid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(serverOptions))
                {
                    var rawResult = await restClient.SendRequestAsync(TravelServiceConstants.GetTransferUpdates(cartGuid, itemNumber));

                    // As with the other list calls, a JSON null body yields a null list, not an
                    // empty one.
                    List<TransferUpdate> tripData =
                        JsonConvert.DeserializeObject<List<TransferUpdate>>(rawResult);


                    return tripData;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        #endregion
    }
}
