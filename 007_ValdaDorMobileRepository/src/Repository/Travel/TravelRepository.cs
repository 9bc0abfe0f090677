using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.RealTime;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Booking;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Flight;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.DataModels.Policy;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Session;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.StateManagers;
using ValdaDor.Mobile.Repository.Factories;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Travel.Availability.Air;
using ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings.Request;
using ValdaDor.Mobile.Services.Models.Travel.Booking.Leisure;
using ValdaDor.Mobile.Services.Models.Travel.Search.Air;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Traveller = ValdaDor.Mobile.Services.Models.Shared.Traveller;
using FlightType = ValdaDor.Mobile.Platform.Models.Enums.Flight.FlightType;
using Cabin = ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air.Cabin;
using Class = ValdaDor.Mobile.Services.Models.Travel.Availability.MissedSavings.Request.Class;

namespace ValdaDor.Mobile.Repository.Repository.Travel
{
    /// <summary>
    /// Besides the four injected services this class keeps no state of its own. IsDeviceOnline,
    /// FetchServerConfig, GetCurrentLoggedInUser, LogServiceClientException and the CacheManager
    /// used below are all inherited rather than defined here, so their behaviour is outside this
    /// class.
    /// </summary>
    public class TravelRepository : RepositoryBase, ITravelRepository
    {
        /// <summary>
        /// Real-time air availability hub. It is connected with the three forwarding callbacks,
        /// receives flight and missed-savings requests, and is asked to recreate availability after
        /// a successful flight search.
        /// </summary>
        private readonly IAirAvailabilityService _airAvailabilityService;
        /// <summary>
        /// Booking hub. It is connected before each submit, receives corporate and leisure
        /// bookings, and exposes the BookingComplete stream that the result handler is subscribed
        /// to.
        /// </summary>
        private readonly ICartBookingService _cartBookingService;
        /// <summary>
        /// Used only as the argument to TravelCartFactory when the corporate cart is built; no
        /// other method here reads it.
        /// </summary>
        private readonly IFileManager _fileManager;
        /// <summary>
        /// Request/response client for cabins, travellers, airports, travel sessions and policy;
        /// every call on it passes the user's SessionUid first.
        /// </summary>
        private readonly ITravelServiceClient _travelServiceClient;

        /// <summary>
        /// Only cacheManager goes to the base constructor; the other four are kept in fields. No
        /// argument is checked for null here, so a missing service shows up only when a method uses
        /// it, and then as an exception caught by that method's general Exception clause.
        /// </summary>
        public TravelRepository(ICacheManager cacheManager, IAirAvailabilityService airAvailabilityService,
            ITravelServiceClient travelServiceClient, ICartBookingService cartBookingService, IFileManager fileManager) : base(cacheManager)
        {
            _airAvailabilityService = airAvailabilityService;
            _travelServiceClient = travelServiceClient;
            _cartBookingService = cartBookingService;
            _fileManager = fileManager;
        }

        /// <summary>
        /// Opens the air availability hub for the current user and wires its three push channels to
        /// the current air result handler. The returned result only reports whether connecting
        /// worked; flight data arrives later through the callbacks.
        /// </summary>
        public async Task<ResultBase> ConnectAirAvailability()
        {
            // The device check comes first, so an offline device makes no server status, user or
            // service call and falls straight through to the Offline failure at the end of the
            // method.
            if (IsDeviceOnline())
            {
                try
                {
                    // FetchServerConfig is not awaited, so the status is obtained synchronously;
                    // when IsOnline is false its Message is passed on as-is rather than a
                    // localized text.
                    var serverStatus = FetchServerConfig();

                    if (!serverStatus.IsOnline)
                        return TravelMapper.AirAvailabilityConnectFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    // The user is fetched only after both online checks pass, and its SessionUid
                    // identifies the session to the hub.
                    var currentUser = await GetCurrentLoggedInUser();

                    // Each lambda reads BookingManager.Current.AirResultHandler when the event
                    // fires, not when Connect is called. A handler set later therefore still
                    // receives updates, and while the handler is null the ?. operator drops them.
                    // The same three lambdas appear in RequestFlights and RequestAirMissedSavings,
                    // so any change to what is forwarded must be made in all of them.
                    await _airAvailabilityService.Connect(currentUser.SessionUid, (count) =>
                    {
                        BookingManager.Current.AirResultHandler?.OnAvailabilitySystemCount(count);
                    }, (systems) =>
                    {
                        BookingManager.Current.AirResultHandler?.OnAvailabilitySystems(systems);
                    }, (flights) =>
                    {
                        BookingManager.Current.AirResultHandler?.OnAvailableFlights(flights);
                    });

                    // Success here only means that Connect completed without throwing.
                    return TravelMapper.AirAvailabilityConnectSuccess();
                }
                catch (OAuthException exception)
                {
                    // This clause does not call LogServiceClientException, unlike every other
                    // catch clause in the method.
                    return TravelMapper.AirAvailabilityConnectFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    // Catch clauses are tried from top to bottom and the first matching type wins,
                    // so the specific client, server and service-client types must stay above the
                    // final Exception clause, which takes everything left over.
                    LogServiceClientException(exception);

                    return TravelMapper.AirAvailabilityConnectFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    // Server-side exceptions are logged and then reported with the generic
                    // localized server text; the exception itself travels inside the result.
                    return TravelMapper.AirAvailabilityConnectFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.AirAvailabilityConnectFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    // For this exception type the user sees the exception's own Message rather
                    // than a localized string, while the FailureType reported is
                    // ServiceClientException.
                    LogServiceClientException(exception);

                    return TravelMapper.AirAvailabilityConnectFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    // Timeouts get their own FailureType, so callers can tell them apart from
                    // other service failures.
                    return TravelMapper.AirAvailabilityConnectFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    // Any exception that matched no clause above lands here as
                    // FailureType.Exception, including failures from FetchServerConfig or
                    // GetCurrentLoggedInUser, since both run inside the try.
                    LogServiceClientException(exception);

                    return TravelMapper.AirAvailabilityConnectFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Reached only when IsDeviceOnline returned false; every online path returns from
            // inside the try or a catch.
            return TravelMapper.AirAvailabilityConnectFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Opens the booking hub with the same guards and exception mapping as
        /// ConnectAirAvailability but without callbacks. Booking results come through
        /// BookingComplete subscriptions that the submit methods set up.
        /// </summary>
        public async Task<ResultBase> ConnectBookingHub()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    // When the server is offline the failure is built by the cart-booking mapper,
                    // so callers of this method always get a CartBookingConnect result shape.
                    var serverStatus = FetchServerConfig();

                    if (!serverStatus.IsOnline)
                        return TravelMapper.CartBookingConnectFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    var currentUser = await GetCurrentLoggedInUser();

                    // Connect takes only the session id here; nothing is forwarded to
                    // BookingManager at connect time.
                    await _cartBookingService.Connect(currentUser.SessionUid);

                    // Success only means that Connect completed without throwing.
                    return TravelMapper.CartBookingConnectSuccess();
                }
                catch (OAuthException exception)
                {
                    // OAuth failures are returned without being logged.
                    return TravelMapper.CartBookingConnectFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    // Client-side service errors are logged before being mapped to a localized
                    // failure.
                    return TravelMapper.CartBookingConnectFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.CartBookingConnectFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.CartBookingConnectFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // As in the air hub method, the exception's own message is shown and the
                    // failure type is ServiceClientException.
                    return TravelMapper.CartBookingConnectFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    // Timeout failures keep the exception so callers can inspect it.
                    return TravelMapper.CartBookingConnectFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // Catch-all for anything not matched by the typed clauses above.
                    return TravelMapper.CartBookingConnectFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline device: no exception is attached, only the localized offline text.
            return TravelMapper.CartBookingConnectFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Runs a flight search. It connects the availability hub, builds the search, sends it, and
        /// on success returns the options produced alongside the request. Flights are pushed later
        /// through the handler callbacks, so the returned list comes from the factory and not from
        /// the request outcome.
        /// </summary>
        public async Task<Result<List<ITravelSearchOption>>> RequestFlights(FlightType flightType, List<SearchFlightsContext> contexts, List<Platform.Models.DataModels.Travel.Shared.Traveller> travellers, Vendor preferredVendor)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();

                    if (!serverStatus.IsOnline)
                        return TravelMapper.AirTicketsToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    // The user's session id is needed both for the hub connection and, through the
                    // hub, for the search request.
                    var currentUser = await GetCurrentLoggedInUser();

                    // Connect is called on every search, so a search does not depend on
                    // ConnectAirAvailability having been called first.
                    await _airAvailabilityService.Connect(currentUser.SessionUid, (count) =>
                    {
                        BookingManager.Current.AirResultHandler?.OnAvailabilitySystemCount(count);
                    }, (systems) =>
                    {
                        BookingManager.Current.AirResultHandler?.OnAvailabilitySystems(systems);
                    }, (flights) =>
                    {
                        BookingManager.Current.AirResultHandler?.OnAvailableFlights(flights);
                    });

                    // CreateAirSearch returns a pair: Item1 is the request sent to the service and
                    // Item2 is handed to AirTicketsToSuccess. Both come from the same flight type,
                    // contexts, travellers and preferred vendor, so they describe the same search.
                    var search = SearchAirAvailabilityFactory.CreateAirSearch(flightType, contexts, travellers, preferredVendor);

                    // Only OutcomeType.Success counts as success; any other outcome type falls
                    // through to the failure branch below, which may use the response's Code and
                    // Message.
                    var response = await _airAvailabilityService.RequestFlights(search.Item1);

                    if (response.Type == OutcomeType.Success)
                    {
                        // After a successful request, availability is recreated with the same
                        // three forwarding callbacks before the result is returned; this call is
                        // not awaited.
                        _airAvailabilityService.RecreateAvailability((count) =>
                        {
                            BookingManager.Current.AirResultHandler?.OnAvailabilitySystemCount(count);
                        }, (systems) =>
                        {
                            BookingManager.Current.AirResultHandler?.OnAvailabilitySystems(systems);
                        }, (flights) =>
                        {
                            BookingManager.Current.AirResultHandler?.OnAvailableFlights(flights);
                        });
                        // Item2 was built before the request was sent; it is returned only when
                        // the outcome is Success.
                        return TravelMapper.AirTicketsToSuccess(search.Item2);
                    }

                    // Generic text is the default. It is replaced by the server's message only
                    // when that message is non-empty and the code is 52002, 52003 or 52004. For
                    // example, code 52003 with a message shows that message, code 52003 with an
                    // empty message shows the generic text, and any other code always shows the
                    // generic text.
                    var message = LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured);

                    if (!string.IsNullOrEmpty(response.Message))
                    {
                        // The three cases do the same thing; showing the server message for
                        // another code means adding another case.
                        switch (response.Code)
                        {
                            case 52002:
                                message = response.Message;
                                break;
                            case 52003:
                                message = response.Message;
                                break;
                            case 52004:
                                message = response.Message;
                                break;
                        }
                    }
                    // Refused searches are reported as FailureType.ServerException with no
                    // exception attached, unlike the ServerException catch below, which attaches
                    // one.
                    return TravelMapper.AirTicketsToFailure(FailureType.ServerException, null, message);
                }
                catch (OAuthException exception)
                {
                    // Token problems during connect, request building or sending all come back
                    // here as an OAuth failure.
                    return TravelMapper.AirTicketsToFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    // Mapped with the flight-search mapper, so every failure from this method has
                    // the same result type as a success.
                    return TravelMapper.AirTicketsToFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.AirTicketsToFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.AirTicketsToFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // The exception's own message is shown to the user here.
                    return TravelMapper.AirTicketsToFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    // A timeout during either Connect or RequestFlights ends up here.
                    return TravelMapper.AirTicketsToFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // This also covers exceptions thrown while the factory builds the search from
                    // the given contexts and travellers.
                    return TravelMapper.AirTicketsToFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline device: nothing was sent, so no search is pending.
            return TravelMapper.AirTicketsToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Asks the availability service for missed savings on the ticket selected in airItem. Only
        /// the first fare of the selected ticket is used: its Id becomes FareInfoId, and each
        /// flight in that fare adds one class entry. The result arrives in the response itself, not
        /// through the callbacks.
        /// </summary>
        public async Task<Result<MissedSavings>> RequestAirMissedSavings(IAirSearchOption airItem)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();

                    if (!serverStatus.IsOnline)
                        return TravelMapper.AirMissedSavingsToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    // The user is read after the online checks and before the hub connection that
                    // needs its session id.
                    var currentUser = await GetCurrentLoggedInUser();
                    
                    // The hub is connected with the forwarding callbacks before the request, as
                    // RequestFlights does.
                    await _airAvailabilityService.Connect(currentUser.SessionUid, (count) =>
                    {
                        BookingManager.Current.AirResultHandler?.OnAvailabilitySystemCount(count);
                    }, (systems) =>
                    {
                        BookingManager.Current.AirResultHandler?.OnAvailabilitySystems(systems);
                    }, (flights) =>
                    {
                        BookingManager.Current.AirResultHandler?.OnAvailableFlights(flights);
                    });

                    // First() throws InvalidOperationException when Fares is empty, and a null
                    // SelectedTicket throws NullReferenceException; both come back as
                    // FailureType.Exception through the general clause. IsQuote is always false.
                    // For example, a first fare whose flights are id 10 in class Y and id 11 in
                    // class J gives Classes of {Code Y, FlightId 10} and {Code J, FlightId 11}.
                    // Ticket type and locality are converted to service enums first.
                    var request = new MissedSavingsRequest
                    {
                        FareInfoId = airItem.SelectedTicket.Fares.First().Id,
                        Type = TravelEnumConversion.TicketTypeToService(airItem.SelectedTicket.FlightType),
                        Locality = TravelEnumConversion.LocalityToService(airItem.SelectedTicket.Locality),
                        IsQuote = false,
                        SectorGuid = airItem.SectorGuid,
                        SegmentGuid = airItem.SegmentGuid,
                        Classes = airItem.SelectedTicket.Fares.First().Flights.Select(x => new Class
                        {
                            Code = x.Class.Code,
                            FlightId = x.Id
                        }).ToList()
                    };

                    // The response is awaited directly; only its Type, Code and Message are
                    // checked here.
                    var response = await _airAvailabilityService.RequestMissedSavings(request);

                    if (response.Type == OutcomeType.Success)
                    {
                        // On success the whole response goes to the mapper, which builds the
                        // MissedSavings data from it.
                        return TravelMapper.AirMissedSavingsToSuccess(response);
                    }

                    // Same fallback rule as the flight search but with codes 51000, 52005 and
                    // 51005. With a non-empty message and one of these codes the server's text is
                    // shown; otherwise the generic text is kept.
                    var message = LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured);

                    if (!string.IsNullOrEmpty(response.Message))
                    {
                        switch (response.Code)
                        {
                            case 51000:
                                message = response.Message;
                                break;
                            case 52005:
                                message = response.Message;
                                break;
                            case 51005:
                                message = response.Message;
                                break;
                        }
                    }
                    // Refusals carry no exception, only the chosen message.
                    return TravelMapper.AirMissedSavingsToFailure(FailureType.ServerException, null, message);
                }
                catch (OAuthException exception)
                {
                    // Not logged, as with the other OAuth clauses in this class.
                    return TravelMapper.AirMissedSavingsToFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.AirMissedSavingsToFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    // Logged and mapped to the missed-savings failure with the generic server
                    // text.
                    return TravelMapper.AirMissedSavingsToFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.AirMissedSavingsToFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // The exception's own message is passed through.
                    return TravelMapper.AirMissedSavingsToFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    // Timeout during connect or request.
                    return TravelMapper.AirMissedSavingsToFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // This also covers the empty-fare and null-ticket cases built into the request
                    // above.
                    return TravelMapper.AirMissedSavingsToFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline device: no request is built.
            return TravelMapper.AirMissedSavingsToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Looks up cabins matching filter through the travel client. The filter is passed
        /// unchanged and nothing is cached, so each call goes to the server.
        /// </summary>
        public async Task<Result<List<Cabin>>> SearchCabins(string filter)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();

                    // When the server reports offline, its own message is returned in a cabin-list
                    // failure.
                    if (!serverStatus.IsOnline)
                        if (!serverStatus.IsOnline)
                            return TravelMapper.CabinListToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    // The user is fetched only when the server is online.
                    var currentUser = await GetCurrentLoggedInUser();

                    // The response is not checked for an outcome type here; every response that
                    // comes back without throwing is handed to the success mapper.
                    var serviceResponse = await _travelServiceClient.GetCabins(currentUser.SessionUid, filter);

                    // Whatever CabinListToSuccess builds from the response is returned unchanged.
                    var response = TravelMapper.CabinListToSuccess(serviceResponse);

                    return response;
                }
                catch (OAuthException exception)
                {
                    return TravelMapper.CabinListToFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    // Client-side errors are logged before being mapped.
                    return TravelMapper.CabinListToFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.CabinListToFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.CabinListToFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // The exception's own message is passed through.
                    return TravelMapper.CabinListToFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.CabinListToFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // Catch-all for exceptions not matched by the typed clauses.
                    return TravelMapper.CabinListToFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline device: the filter is never sent.
            return TravelMapper.CabinListToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Searches travellers by filter through the travel client with the same guards as
        /// SearchCabins. Results are mapped from the platform-facing Traveller type and are not
        /// cached.
        /// </summary>
        public async Task<Result<List<Platform.Models.DataModels.Travel.Shared.Traveller>>> SearchTravellers(string filter)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();

                    // An offline server returns its own message in a traveller-list failure.
                    if (!serverStatus.IsOnline)
                        if (!serverStatus.IsOnline)
                            return TravelMapper.TravellerListToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    var currentUser = await GetCurrentLoggedInUser();

                    // The filter is forwarded unchanged with the user's session id.
                    var serviceResponse = await _travelServiceClient.SearchTravellers(currentUser.SessionUid, filter);

                    // No outcome type check happens here; the mapper receives every response that
                    // did not throw.
                    var response = TravelMapper.TravellerListToSuccess(serviceResponse);

                    return response;
                }
                catch (OAuthException exception)
                {
                    // OAuth failures are not logged.
                    return TravelMapper.TravellerListToFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.TravellerListToFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.TravellerListToFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.TravellerListToFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // The exception's own message is passed through.
                    return TravelMapper.TravellerListToFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.TravellerListToFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // Catch-all for anything else raised during the lookup.
                    return TravelMapper.TravellerListToFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline device: no lookup is made.
            return TravelMapper.TravellerListToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Returns the full airport list, taking it from the local cache when possible. The cache
        /// is read only after both online checks pass, so an offline device or server gives a
        /// failure even when a list is cached.
        /// </summary>
        public async Task<Result<List<MasterLocation>>> GetAllAirports()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();

                    // An offline server is reported with its own message and the cache is not
                    // consulted.
                    if (!serverStatus.IsOnline)
                        if (!serverStatus.IsOnline)
                            return SearchMasterMapper.MasterLocationToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    // Read from local storage under the AllAirports key.
                    var cachedLocations = await CacheManager.GetStoredObject<List<MasterLocation>>(CacheStorageType.Local, CacheStorageKeyType.AllAirports);

                    // A null or empty cached list both count as a miss, so if the server keeps
                    // returning no airports it is asked again on every call.
                    if (cachedLocations != null && cachedLocations.Count > 0)
                    {
                        // A cache hit returns without calling GetCurrentLoggedInUser or the
                        // server.
                        return new Result<List<MasterLocation>>(true, true, cachedLocations, "");
                    }

                    var currentUser = await GetCurrentLoggedInUser();

                    // Reached only on a cache miss.
                    var serviceResponse = await _travelServiceClient.GetAllAirports(currentUser.SessionUid);

                    var response = SearchMasterMapper.MasterLocationToSuccess(serviceResponse);

                    // Only non-null data is stored, with the OneMonth expiry type; a result
                    // without data is returned but not cached.
                    if (response.Data != null)
                    {
                        await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.AllAirports, CacheStoreExpiryTimeType.OneMonth, response.Data);
                    }

                    // The mapped server result is returned whether or not it was cached.
                    return response;
                }
                catch (OAuthException exception)
                {
                    // These failures do not touch the cache, so an earlier cached list stays in
                    // place.
                    return SearchMasterMapper.MasterLocationToFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // The exception's own message is passed through.
                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // This also covers failures from reading or writing the cache, since both
                    // happen inside the try.
                    return SearchMasterMapper.MasterLocationToFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline device: the cache is not consulted.
            return SearchMasterMapper.MasterLocationToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Same cache-first flow as GetAllAirports, but under the DefaultLocations key and calling
        /// GetDefaultAirports on the client; the two lists are cached separately.
        /// </summary>
        public async Task<Result<List<MasterLocation>>> GetDefaultAirports()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();

                    if (!serverStatus.IsOnline)
                        if (!serverStatus.IsOnline)
                            return SearchMasterMapper.MasterLocationToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    // Reads only the default-locations entry; a cached full airport list does not
                    // serve this call.
                    var cachedLocations = await CacheManager.GetStoredObject<List<MasterLocation>>(CacheStorageType.Local, CacheStorageKeyType.DefaultLocations);

                    // A null or empty cached list is treated as a miss.
                    if (cachedLocations != null && cachedLocations.Count > 0)
                    {
                        return new Result<List<MasterLocation>>(true, true, cachedLocations, "");
                    }

                    var currentUser = await GetCurrentLoggedInUser();

                    // Reached only when the cache had nothing usable.
                    var serviceResponse = await _travelServiceClient.GetDefaultAirports(currentUser.SessionUid);

                    var response = SearchMasterMapper.MasterLocationToSuccess(serviceResponse);

                    if (response.Data != null)
                    {
                        // Cached with the OneMonth expiry type under its own key.
                        await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.DefaultLocations, CacheStoreExpiryTimeType.OneMonth, response.Data);
                    }
                    return response;
                }
                catch (OAuthException exception)
                {
                    // OAuth failures are not logged.
                    return SearchMasterMapper.MasterLocationToFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // The exception's own message is passed through.
                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // Catch-all, which also covers cache read or write failures.
                    return SearchMasterMapper.MasterLocationToFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline device: neither cache nor server is used.
            return SearchMasterMapper.MasterLocationToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Filtered airport search that goes to the server on every call. Unlike the two full
        /// lists, its results are never cached.
        /// </summary>
        public async Task<Result<List<MasterLocation>>> SearchAirports(string filter)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();

                    // An offline server returns its own message.
                    if (!serverStatus.IsOnline)
                        if (!serverStatus.IsOnline)
                            return SearchMasterMapper.MasterLocationToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    var currentUser = await GetCurrentLoggedInUser();

                    // The filter is passed unchanged with the session id.
                    var serviceResponse = await _travelServiceClient.SearchAirports(currentUser.SessionUid, filter);

                    // Uses the same mapper as the cached lists, so callers get the same result
                    // shape.
                    var response = SearchMasterMapper.MasterLocationToSuccess(serviceResponse);

                    return response;
                }
                catch (OAuthException exception)
                {
                    return SearchMasterMapper.MasterLocationToFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // The exception's own message is passed through.
                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    return SearchMasterMapper.MasterLocationToFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // Catch-all for this search.
                    return SearchMasterMapper.MasterLocationToFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline device: the search is not sent.
            return SearchMasterMapper.MasterLocationToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Asks the travel client to create a new travel session for the current user and maps the
        /// response to a TravelSession result. Nothing is cached, and the logged-in user is left
        /// unchanged here.
        /// </summary>
        public async Task<Result<TravelSession>> CreateTravelSession()
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();

                    // An offline server returns its own message in a session failure.
                    if (!serverStatus.IsOnline)
                        if (!serverStatus.IsOnline)
                            return TravelMapper.TravelSessionToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    var currentUser = await GetCurrentLoggedInUser();

                    // Only the user's session id is sent; the call takes no other input.
                    var serviceResponse = await _travelServiceClient.CreateNewTravelSession(currentUser.SessionUid);

                    // The response is mapped without an outcome type check.
                    var response = TravelMapper.TravelSessionToSuccess(serviceResponse);

                    return response;
                }
                catch (OAuthException exception)
                {
                    // OAuth failures are not logged.
                    return TravelMapper.TravelSessionToFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.TravelSessionToFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.TravelSessionToFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.TravelSessionToFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // The exception's own message is passed through.
                    return TravelMapper.TravelSessionToFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.TravelSessionToFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // Catch-all for session creation.
                    return TravelMapper.TravelSessionToFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline device: no session is created.
            return TravelMapper.TravelSessionToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Sends the travellers and businessUnitId to the policy endpoint and returns the resulting
        /// PolicyGroup. Each platform traveller is copied into the service Traveller type, and only
        /// Id, AgeCategory, EmailAddress, FirstName, LastName, PolicyGroupId and PolicyGroupName
        /// are sent. A null list makes Select throw ArgumentNullException, which becomes
        /// FailureType.Exception.
        /// </summary>
        public async Task<Result<PolicyGroup>> ApplyPolicy(int businessUnitId, List<Platform.Models.DataModels.Travel.Shared.Traveller> travellers)
        {
            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();

                    // An offline server returns its own message in a policy failure.
                    if (!serverStatus.IsOnline)
                        if (!serverStatus.IsOnline)
                            return TravelMapper.PolicyGroupToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);

                    var currentUser = await GetCurrentLoggedInUser();

                    // AgeCategory is converted to the service enum. ToList turns the mapping into
                    // a finished list before the call, so the client receives a concrete list
                    // rather than a deferred query.
                    var serviceResponse = await _travelServiceClient.ApplyPolicy(currentUser.SessionUid, businessUnitId, travellers
                        .Select(x => new Traveller
                        {
                            Id = x.Id,
                            AgeCategory = TravelEnumConversion.TravellerAgeTypeToService(x.AgeCategory),
                            EmailAddress = x.EmailAddress,
                            FirstName = x.FirstName,
                            LastName = x.LastName,
                            PolicyGroupId = x.PolicyGroupId,
                            PolicyGroupName = x.PolicyGroupName
                        }).ToList());

                    // The response is mapped without an outcome type check.
                    var response = TravelMapper.PolicyGroupToSuccess(serviceResponse);

                    return response;
                }
                catch (OAuthException exception)
                {
                    // OAuth failures are not logged.
                    return TravelMapper.PolicyGroupToFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.PolicyGroupToFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.PolicyGroupToFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.PolicyGroupToFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // The exception's own message is passed through.
                    return TravelMapper.PolicyGroupToFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.PolicyGroupToFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // This also covers errors thrown while converting a traveller's age category.
                    return TravelMapper.PolicyGroupToFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }

            // Offline device: the travellers are not sent.
            return TravelMapper.PolicyGroupToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Submits a corporate booking built from the checkout context. On success, the booking
        /// result handler is subscribed to BookingComplete and the air availability handler is told
        /// to disconnect, so the final booking outcome arrives later through that stream.
        /// </summary>
        public async Task<ResultBase> SubmitCorporateBookingRequest(CheckoutTravelContext context)
        {
            // This call runs before the online check and outside the try, so an exception here
            // reaches the caller instead of becoming a failure result, and it runs even when the
            // device is offline.
            var currentUser = await GetCurrentLoggedInUser();

            // Declared outside the try so the finally block can read it, including when a later
            // step throws after the submit returned.
            Services.Models.Shared.RequestOutcome<Services.Models.Travel.Booking.Complete.TravelCartResponse> serviceResponse = null;

            if (IsDeviceOnline())
            {
                try
                {
                    // Server status is checked again on each submit, inside the try.
                    var serverStatus = FetchServerConfig();

                    if (!serverStatus.IsOnline)
                    {
                        return TravelMapper.SubmitBookingToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);
                    }

                    // The booking hub is connected before every submit, so the submit does not
                    // depend on ConnectBookingHub having been called.
                    await _cartBookingService.Connect(currentUser.SessionUid);

                    // A new factory is created for each call with the file manager. The cart is
                    // built with an empty attachment collection, so this method sends no
                    // attachments.
                    var factory = new TravelCartFactory(_fileManager);

                    var bookingCart = factory.GetTravelCart(currentUser, context, new ObservableCollection<AttachmentTravel>());

                    // Assigned to the outer variable so the finally block can pick up a session
                    // guid even from a response that is not a success.
                    serviceResponse = await _cartBookingService.SubmitCorporateBooking(bookingCart);

                    // A non-success outcome gives the generic message; the response's Code and
                    // Message are not used here.
                    if (serviceResponse.Type != OutcomeType.Success)
                    {
                        return TravelMapper.SubmitBookingToFailure(FailureType.ServerException, null, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                    }

                    //Subscribe the response handler to the booking complete stream.
                    if(BookingManager.Current.BookingResultHandler != null) _cartBookingService.BookingComplete.Subscribe(BookingManager.Current.BookingResultHandler);

                    // Runs only after a successful submit; when no air result handler is set, the
                    // ?. operator skips it.
                    BookingManager.Current.AirResultHandler?.DisconnectAirAvailabilityService();

                    // This result reports acceptance of the submit; completion is delivered
                    // through the subscription above.
                    return TravelMapper.SubmitBookingToSuccess(serviceResponse);
                }
                catch (OAuthException exception)
                {
                    // OAuth failures are not logged.
                    return TravelMapper.SubmitBookingToFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.SubmitBookingToFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.SubmitBookingToFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.SubmitBookingToFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // The exception's own message is passed through.
                    return TravelMapper.SubmitBookingToFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.SubmitBookingToFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // Catch-all, which also covers errors raised while the factory builds the
                    // cart.
                    return TravelMapper.SubmitBookingToFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
                finally
                {
                    // Runs after every path inside the try, including early returns and caught
                    // exceptions. When the server returned a non-empty session guid, it replaces
                    // the user's SessionUid and the user is stored permanently under
                    // CurrentLoggedInUser. With the server offline, serviceResponse is still null
                    // and nothing is written. An exception from InsertObject here is not caught
                    // and reaches the caller.
                    if (serviceResponse != null && serviceResponse.Data != null && serviceResponse.Data.SessionGuid != Guid.Empty)
                    {
                        currentUser.SessionUid = serviceResponse.Data.SessionGuid;
                        await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser, CacheStoreExpiryTimeType.Permanent, currentUser);
                    }
                }
            }

            // Offline device: the user was read, but nothing was submitted or stored.
            return TravelMapper.SubmitBookingToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Submits a leisure booking built by LeisureBookingFactory from the context. It uses the
        /// same user read, guards, exception mapping and session guid update as the corporate
        /// submit. No cart factory or file manager is involved, and success subscribes the booking
        /// handler but does not disconnect the air availability handler.
        /// </summary>
        public async Task<ResultBase> SubmitLeisureBookingRequest(CheckoutTravelContext context)
        {
            // As in the corporate submit, this runs before the online check and outside the try,
            // so its exceptions reach the caller.
            var currentUser = await GetCurrentLoggedInUser();

            // Kept outside the try for the finally block's session guid check.
            Services.Models.Shared.RequestOutcome<Services.Models.Travel.Booking.Complete.TravelCartResponse> serviceResponse = null;

            if (IsDeviceOnline())
            {
                try
                {
                    var serverStatus = FetchServerConfig();

                    if (!serverStatus.IsOnline)
                    {
                        return TravelMapper.SubmitBookingToFailure(FailureType.ServerOfflineException, null, serverStatus.Message);
                    }

                    // The hub is connected before each leisure submit as well.
                    await _cartBookingService.Connect(currentUser.SessionUid);

                    var factory = new LeisureBookingFactory();

                    // The request is built from the context alone, without user or attachments.
                    var bookingRequest = factory.GetBookingRequest(context);

                    serviceResponse = await _cartBookingService.SubmitLeisureBooking(bookingRequest);

                    // Only a successful outcome subscribes the handler, so a failed submit
                    // attaches nothing to BookingComplete.
                    if (serviceResponse.Type == OutcomeType.Success)
                    {
                        // A null BookingResultHandler skips the subscription, but the submit still
                        // reports success.
                        if (BookingManager.Current.BookingResultHandler != null) _cartBookingService.BookingComplete.Subscribe(BookingManager.Current.BookingResultHandler);

                        return TravelMapper.SubmitBookingToSuccess(serviceResponse);
                    }

                    // Non-success outcomes get the generic message, without the server's Code or
                    // Message.
                    return TravelMapper.SubmitBookingToFailure(FailureType.ServerException, null, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
                catch (OAuthException exception)
                {
                    // OAuth failures are not logged.
                    return TravelMapper.SubmitBookingToFailure(FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryOAuthException));
                }
                catch (ClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.SubmitBookingToFailure(FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.SubmitBookingToFailure(FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.SubmitBookingToFailure(FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException exception)
                {
                    LogServiceClientException(exception);

                    // The exception's own message is passed through.
                    return TravelMapper.SubmitBookingToFailure(FailureType.ServiceClientException, exception, exception.Message);
                }
                catch (ServiceTimeoutException exception)
                {
                    LogServiceClientException(exception);

                    return TravelMapper.SubmitBookingToFailure(FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception exception)
                {
                    LogServiceClientException(exception);

                    // Catch-all, which also covers errors raised while the factory builds the
                    // request.
                    return TravelMapper.SubmitBookingToFailure(FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
                finally
                {
                    // Same session guid write-back as the corporate submit. It runs after success,
                    // failure and caught exceptions alike, whenever the response carries a
                    // non-empty guid.
                    if (serviceResponse != null && serviceResponse.Data != null && serviceResponse.Data.SessionGuid != Guid.Empty)
                    {
                        currentUser.SessionUid = serviceResponse.Data.SessionGuid;
                        await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser, CacheStoreExpiryTimeType.Permanent, currentUser);
                    }
                }
            }

            // Offline device: only the user read happened; nothing was submitted.
            return TravelMapper.SubmitBookingToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
