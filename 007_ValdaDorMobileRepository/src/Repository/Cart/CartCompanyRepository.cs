/*
 * Fetches cart comment rules and the company booking rules that apply, through the cart company
 * service client, and wraps each answer in a Result built by CartCompanyMapper. Both public
 * methods take the same path: check device connectivity, check the server status configuration,
 * load the current logged-in user for its session id, call the service, and map the response to a
 * success. Each way the call can stop, whether the device is offline, the server is flagged
 * offline or an exception is thrown, becomes a failure Result with a FailureType and a message, so
 * callers never see the exception. GetComments also reads the shared BookingManager.Current ticket
 * search options to build the sectors it sends.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using ValdaDor.Mobile.Platform.Models.Enums.Comments;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Platform.Services.StateManagers;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Company;
using ValdaDor.Mobile.Services.Models.Comments;
using ValdaDor.Shared.ServiceClient.Exceptions;
using ValdaDor.Mobile.Services.Models.Company;
using CommentRule = ValdaDor.Mobile.Platform.Models.DataModels.Comments.CommentRule;
using CompanyRules = ValdaDor.Mobile.Platform.Models.DataModels.Company.CompanyRules;
using CommentRequiredType = ValdaDor.Mobile.Platform.Models.Enums.Comments.CommentRequiredType;

namespace ValdaDor.Mobile.Repository.Repository.Cart
{
    /// <summary>
    /// Cart repo
    /// </summary>
    public class CartCompanyRepository : RepositoryBase, ICartCompanyRepository
    {
        #region Private fields
        /// <summary>
        /// Service client for cart company api
        /// </summary>
        private readonly ICartCompanyServiceClient _cartCompanyServiceClient;

        #endregion

        #region Constructor
        /// <summary>
        /// Injection constructor
        /// </summary>
        /// <param name="cacheManager"></param>
        /// <param name="cartCompanyServiceClient"></param>
        public CartCompanyRepository(ICacheManager cacheManager, ICartCompanyServiceClient cartCompanyServiceClient) : base(cacheManager)
        {
            // The service client is the only remote dependency; the cache manager goes to
            // RepositoryBase, which supplies the connectivity, server-config, user and logging
            // helpers used below.
            _cartCompanyServiceClient = cartCompanyServiceClient;
        }



        #endregion

        /// <inheritdoc cref="ICartCompanyRepository"/>
        public async Task<Result<List<CommentRule>>> GetComments(bool isTravel, CommentRequiredType requiredType)
        {
            // When the device is offline, no server call is tried and the method returns a
            // FailureType.Offline failure with a null exception and the localized device-offline
            // text.
            if (IsDeviceOnline())
            {
                try
                {
                    // The server status comes from configuration before any network call, so a
                    // server marked offline short-circuits with its own Message rather than a
                    // localized string.
                    ServerStatusConfig isOnline = FetchServerConfig();
                    if (!isOnline.IsOnline)
                        return CartCompanyMapper.CommentListToFailure(FailureType.ServerOfflineException, null, isOnline.Message);

                    // Only the SessionUid of the user is used here, and it is passed to the
                    // service call to identify the session.
                    CurrentLoggedInUser currentUser = await base.GetCurrentLoggedInUser(true);
                    // The required type is converted from the platform enum to the service enum
                    // before it goes into the request; sectors are appended below.
                    var searchOptions = new CommentSearchOptions()
                    {
                        SearchType = Platform.Models.Helpers.Enums.Cart.CommentRequiredTypeToService(requiredType),
                        IsTravel = isTravel
                    };

                    // Only air options contribute sectors; a search option of any other type is
                    // skipped, so a cart with no air searches sends an empty or default sector
                    // list.
                    foreach (var searchOption in BookingManager.Current.TicketSearchOptions)
                    {
                        // A multi-city search adds one sector per leg, for example three legs
                        // produce three Air sectors, each with its own country codes and locality.
                        if (searchOption is Platform.Models.DataModels.Travel.Air.Options.MultiCityAirTicketSearchOption multiAirTick)
                        {
                            // Locality is derived from the two destinations of the leg by
                            // LocalityHelper, then converted to the service enum.
                            foreach (var mcAirTIck in multiAirTick.TicketSearchOption)
                            {
                                searchOptions.Sectors.Add(new CommentSectorType()
                                {
                                    StartLocation = mcAirTIck.StartingDestination.CountryCode,
                                    EndLocation = mcAirTIck.EndingDestination.CountryCode,
                                    Locality = TravelEnumConversion.LocalityToService(LocalityHelper.GetLocality(mcAirTIck.StartingDestination, mcAirTIck.EndingDestination)),
                                    SectorType = SectorType.Air
                                });
                            }

                        }
                        // This is a separate if rather than an else, so each option is tested
                        // against both types; a plain air search adds exactly one sector for its
                        // start and end.
                        if (searchOption is Platform.Models.DataModels.Travel.Air.Options.AirTicketSearchOption airTick)
                        {
                            searchOptions.Sectors.Add(new CommentSectorType()
                            {
                                StartLocation = airTick.StartingDestination.CountryCode,
                                EndLocation = airTick.EndingDestination.CountryCode,
                                Locality = TravelEnumConversion.LocalityToService(LocalityHelper.GetLocality(airTick.StartingDestination, airTick.EndingDestination)),
                                SectorType = SectorType.Air
                            });
                        }
                    }


                    // Exceptions thrown by this call or by the user lookup are handled by the
                    // catch clauses below, in their written order.
                    RequestOutcome<List<Services.Models.Comments.CommentRule>> response = await _cartCompanyServiceClient.GetComments(sessionUid: currentUser.SessionUid, searchOptions: searchOptions);
                    // The raw service outcome is handed to the mapper unchanged, and the mapper
                    // builds the success Result from it.
                    var result = CartCompanyMapper.CommentListToSuccess(response);
                    return result;
                }
                catch (OAuthException ex)
                {
                    // A session-expiry failure is returned without being logged, unlike every
                    // other exception branch, and carries the localized login-session-expired
                    // text.
                    return CartCompanyMapper.CommentListToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
                }
                catch (ClientException ex)
                {
                    // Client, server and service-client errors are logged, then mapped to their
                    // matching FailureType with a localized message for each kind.
                    LogServiceClientException(ex);
                    return CartCompanyMapper.CommentListToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return CartCompanyMapper.CommentListToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return CartCompanyMapper.CommentListToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    // A server-offline exception thrown during the call is reported with
                    // FailureType.ServiceClientException and the exception's own message instead
                    // of a localized text.
                    return CartCompanyMapper.CommentListToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return CartCompanyMapper.CommentListToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (System.Exception ex)
                {
                    LogServiceClientException(ex);
                    // The final catch turns any other exception into a FailureType.Exception
                    // failure, so the returned Task always completes with a Result.
                    return CartCompanyMapper.CommentListToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else return CartCompanyMapper.CommentListToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
        /// <inheritdoc cref="ICartCompanyRepository"/>
        public async Task<Result<CompanyRules>> GetBookingRules()
        {
            // Same connectivity gate as GetComments: offline devices get a FailureType.Offline
            // failure built by the company-rules mapper.
            if (IsDeviceOnline())
            {
                try
                {
                    // A server flagged offline in configuration returns before the user is loaded
                    // or the service is contacted.
                    ServerStatusConfig isOnline = FetchServerConfig();
                    if (!isOnline.IsOnline)
                        return CartCompanyMapper.BookingCompanyRulesToFailure(FailureType.ServerOfflineException, null, isOnline.Message);

                    // The user lookup sits inside the try, so exceptions it throws are mapped by
                    // the catch clauses below like service errors.
                    CurrentLoggedInUser currentUser = await GetCurrentLoggedInUser(true);
                    // No search options are sent here; the session id alone selects which company
                    // rules apply.
                    RequestOutcome<Services.Models.Company.CompanyRules> response = await _cartCompanyServiceClient.GetAppliedCompanyRules(sessionUid: currentUser.SessionUid);
                    var result = CartCompanyMapper.BookingCompanyRulesToSuccess(response);
                    return result;
                }
                catch (OAuthException ex)
                {
                    // Unlike the other branches, session expiry is not logged here either; the
                    // caller gets the localized login-expired message.
                    return CartCompanyMapper.BookingCompanyRulesToFailure(FailureType.OAuthAuthorizationException, ex, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return CartCompanyMapper.BookingCompanyRulesToFailure(FailureType.ClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    LogServiceClientException(ex);
                    return CartCompanyMapper.BookingCompanyRulesToFailure(FailureType.ServerException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return CartCompanyMapper.BookingCompanyRulesToFailure(FailureType.ServiceClientException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    // As in GetComments, this branch uses FailureType.ServiceClientException and
                    // passes the exception message straight through.
                    return CartCompanyMapper.BookingCompanyRulesToFailure(FailureType.ServiceClientException, ex, ex.Message);
                }
                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return CartCompanyMapper.BookingCompanyRulesToFailure(FailureType.ServiceTimeoutException, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (System.Exception ex)
                {
                    LogServiceClientException(ex);
                    // Any exception not matched above is logged and returned as a generic failure
                    // with the unexpected-error text.
                    return CartCompanyMapper.BookingCompanyRulesToFailure(FailureType.Exception, ex, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
            }
            else return CartCompanyMapper.BookingCompanyRulesToFailure(FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
