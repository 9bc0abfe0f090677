/*
 * Sends expense carts to a cart service and turns most outcomes into a ResultPrimitive<int> rather
 * than an exception. Each of the three public operations follows the same path. It loads the
 * cached user, which can throw before anything else runs, and returns an Offline failure when
 * there is no internet. It returns the server-status message when the remote flag marks the server
 * offline, builds a service cart from the context through ExpenseCartFactory, calls the service
 * client with the user's session id and maps the response. Exceptions from those steps are
 * classified, mostly logged, and mapped to failure types, and a finally block writes the session
 * id from any response back into the cached user.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Claims;
using ValdaDor.Mobile.Platform.Models.ContextModels.Expense.NewClaim;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth;
using ValdaDor.Mobile.Platform.Models.DataModels.Cache;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Factories;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.Base;
using ValdaDor.Mobile.Services.Models.Cart.Response;
using ValdaDor.Shared.ServiceClient.Exceptions;
using ExpenseClaimContext = ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Claims.ExpenseClaimContext;
using NewClaimContext = ValdaDor.Mobile.Platform.Models.ContextModels.Expense.NewClaim.NewClaimContext;
using CartMapper = ValdaDor.Mobile.Repository.Mappers.CartMapper;

namespace ValdaDor.Mobile.Repository.Repository.Cart
{
    /// <summary>
    /// The constraints bind the service cart to its item and attachment types. In each method, a
    /// factory result that is not a TServiceCartType becomes null through the as cast and is
    /// reported as an unsupported cart.
    /// </summary>
    public class
        CartRepository<TAttachmentType, TServiceCartType, TServiceCartItemType, TServiceAttachmentType> : RepositoryBase,
            ICartRepository<TAttachmentType>
        where TAttachmentType : Attachment, new()
        where
            TServiceCartType : Services.Models.Cart.Base.Cart<TServiceCartItemType, TServiceAttachmentType>, new()
        where TServiceCartItemType : CartItem<TServiceAttachmentType>, new()
        where TServiceAttachmentType : FileAttachmentDetail, new()
    {
        /// <summary>
        /// Performs the remote create, add and update calls, and the catch blocks below classify
        /// the exceptions they raise.
        /// </summary>
        private readonly ICartServiceClient<TServiceCartType> _cartServiceClient;
        /// <summary>
        /// Handed to a new ExpenseCartFactory on each call; the repository does not use it
        /// directly.
        /// </summary>
        private readonly IFileManager _fileManager;

        public CartRepository(ICacheManager cacheManager,
            ICartServiceClient<TServiceCartType> cartServiceClient, IFileManager fileManager)
            : base(cacheManager)
        {
            _cartServiceClient = cartServiceClient;
            _fileManager = fileManager;
        }

        /// <summary>
        /// Creates a cart from a claim context plus its first expense item. Unless the two contexts
        /// have the expected types, it returns an unsupported-cart failure without calling the
        /// service.
        /// </summary>
        public async Task<ResultPrimitive<int>> CreateNewCart(BaseModelContext cartContext,
            BaseModelContext itemContext,
            ObservableCollection<TAttachmentType> attachments)
        {
            // Runs before the online check and outside the try, so a missing or expired session
            // throws OAuthException to the caller even when the device is offline, instead of
            // becoming a failure result.
            var currentUser = await GetCurrentLoggedInUser();
            // Declared outside the try so the finally block can tell whether a response was
            // received.
            CartResponse serviceResponse = null;
            if (IsDeviceOnline())
            {
                try
                {
                    // Checked after connectivity, so an offline device reports Offline rather than
                    // the server-status message.
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        return CartMapper.CartResponseModelToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);

                    TServiceCartType cart = null;

                    if (itemContext is ExpenseClaimContext expenseContext && cartContext is NewClaimContext claimContext)
                    {
                        var factory = new ExpenseCartFactory<TAttachmentType>(_fileManager);
                        // If the factory returns a cart of any type other than TServiceCartType,
                        // the as cast yields null and the call falls through to the
                        // unsupported-cart failure below.
                        cart = factory.GetExpenseCart(claimContext, expenseContext, attachments) as TServiceCartType;
                    }

                    // Also reached when the contexts are not a NewClaimContext and an
                    // ExpenseClaimContext in that order, for example when the two are swapped. The
                    // message is a fixed string and is not localized.
                    if (cart == null)
                        return CartMapper.CartResponseModelToFailure(FailureType.Exception, null,
                            "This cart type is not currently supported");

                    serviceResponse =
                        await _cartServiceClient.CreateNewCart(cart, currentUser.SessionUid);
                    var result = CartMapper.CartResponseModelToSuccess(serviceResponse);
                    return result;
                }
                catch (OAuthException ex)
                {
                    // Only OAuthExceptions from the service call or the mapping can reach this
                    // catch, because the user lookup sits outside the try. Unlike the other paths,
                    // this one is not logged.
                    return CartMapper.CartResponseModelToFailure(FailureType.OAuthAuthorizationException, ex,
                        LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
                }
                catch (ClientException ex)
                {
                    // Client errors are logged and reported under the generic Exception failure
                    // type.
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.Exception, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    // The server's answer to the failed call is parsed into a response so the
                    // finally block can still pick up its session id; an empty answer gives no
                    // response, and if the answer is not valid JSON this throws from inside the
                    // catch and the method exits with that exception instead of a failure result.
                    serviceResponse = JsonConvert.DeserializeObject<CartResponse>(((HttpClientException)ex.InnerException).Content);

                    // Logging happens only after the parse above succeeds, so a parsable error
                    // answer both refreshes the session in finally and gets logged.
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.ServerException, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.ServiceClientException, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    // The exception's own message is shown rather than a localized text, and the
                    // failure type is ServiceClientException, unlike the flag check above, which
                    // reports ServerOfflineException.
                    return CartMapper.CartResponseModelToFailure(FailureType.ServiceClientException, ex,
                        ex.Message);
                }

                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.ServiceTimeoutException, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    // Catches anything not matched above, including errors raised by the factory
                    // or the mapper, and reports it as an unexpected error after logging it.
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.Exception, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
                finally
                {
                    // Refreshes the cached session whenever a response was deserialized, on
                    // success and on a ServerException whose answer is a response, so the next
                    // call sends the session id the server just issued.
                    if (serviceResponse != null)
                    {
                        currentUser.SessionUid = serviceResponse.SessionGuid;
                        // The insert runs after the return value is already chosen; if it throws,
                        // that exception replaces the computed result.
                        await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser,
                            CacheStoreExpiryTimeType.Default, currentUser);
                    }
                }
            }

            // Reached only when IsDeviceOnline is false, because every path inside the online
            // branch returns.
            return CartMapper.CartResponseModelToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Builds a cart that carries one new item from an ExpenseClaimContext and sends it with
        /// the cached session id. Any other context type yields the unsupported-cart failure.
        /// </summary>
        public async Task<ResultPrimitive<int>> AddCartItem(BaseModelContext context,
            ObservableCollection<TAttachmentType> attachments)
        {
            var currentUser = await GetCurrentLoggedInUser();
            CartResponse serviceResponse = null;
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();

                    if (!serverOffline.IsOnline)
                        return CartMapper.CartResponseModelToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);

                    TServiceCartType cart = null;

                    // Unlike CreateNewCart, only the single context is tested, and no claim
                    // context is required.
                    if (context is ExpenseClaimContext expenseContext)
                    {
                        var factory = new ExpenseCartFactory<TAttachmentType>(_fileManager);
                        cart = factory.GetExpenseCartWithNewItem(expenseContext, attachments) as TServiceCartType;
                    }

                    if (cart == null)
                        return CartMapper.CartResponseModelToFailure(FailureType.Exception, null,
                            "This cart type is not currently supported");

                    serviceResponse =
                        await _cartServiceClient.AddCartItem(cart, currentUser.SessionUid);

                    var result = CartMapper.CartResponseModelToSuccess(serviceResponse);
                    return result;
                }
                catch (OAuthException ex)
                {
                    return CartMapper.CartResponseModelToFailure(FailureType.OAuthAuthorizationException, ex,
                        LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.Exception, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    // Unlike CreateNewCart, the error answer is not parsed here, so
                    // serviceResponse stays null and the cached session id is left as it was after
                    // a server error.
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.ServerException, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.ServiceClientException, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.ServiceClientException, ex,
                        ex.Message);
                }

                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.ServiceTimeoutException, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.Exception, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
                finally
                {
                    // Runs on every exit from the try, including early returns. serviceResponse is
                    // set only after the AddCartItem call returns, so only that path rewrites the
                    // cached user.
                    if (serviceResponse != null)
                    {
                        currentUser.SessionUid = serviceResponse.SessionGuid;
                        await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser,
                            CacheStoreExpiryTimeType.Default, currentUser);
                    }
                }
            }

            // This failure carries no exception and is returned only when the device lacks
            // internet access.
            return CartMapper.CartResponseModelToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }

        /// <summary>
        /// Follows the same flow as AddCartItem, but the cart comes from
        /// GetExpenseCartWithUpdateItem and is sent through the client's UpdateCartItem.
        /// </summary>
        public async Task<ResultPrimitive<int>> UpdateCartItem(BaseModelContext context,
            ObservableCollection<TAttachmentType> attachments)
        {
            // As in the other operations, this throws OAuthException when no user is cached or the
            // token is past its grace period, before connectivity is checked.
            var currentUser = await GetCurrentLoggedInUser();
            CartResponse serviceResponse = null;
            if (IsDeviceOnline())
            {
                try
                {
                    var serverOffline = FetchServerConfig();
                    if (!serverOffline.IsOnline)
                        return CartMapper.CartResponseModelToFailure(FailureType.ServerOfflineException, null, serverOffline.Message);

                    TServiceCartType cart = null;

                    if (context is ExpenseClaimContext expenseContext)
                    {
                        var factory = new ExpenseCartFactory<TAttachmentType>(_fileManager);
                        // Attachments are passed to the factory together with the context, so the
                        // built cart carries whatever collection the caller supplies.
                        cart = factory.GetExpenseCartWithUpdateItem(expenseContext, attachments) as TServiceCartType;
                    }

                    if (cart == null)
                        return CartMapper.CartResponseModelToFailure(FailureType.Exception, null,
                            "This cart type is not currently supported");

                    serviceResponse =
                        await _cartServiceClient.UpdateCartItem(cart, currentUser.SessionUid);

                    var result = CartMapper.CartResponseModelToSuccess(serviceResponse);
                    return result;
                }
                catch (OAuthException ex)
                {
                    return CartMapper.CartResponseModelToFailure(FailureType.OAuthAuthorizationException, ex,
                        LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
                }
                catch (ClientException ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.Exception, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
                }
                catch (ServerException ex)
                {
                    // No response is parsed from a server error here, so the cached session id is
                    // refreshed only after a successful update.
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.ServerException, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
                }
                catch (ServiceClientException ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.ServiceClientException, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
                }
                catch (ServerOfflineException ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.ServiceClientException, ex,
                        ex.Message);
                }

                catch (ServiceTimeoutException ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.ServiceTimeoutException, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
                }
                catch (Exception ex)
                {
                    LogServiceClientException(ex);
                    return CartMapper.CartResponseModelToFailure(FailureType.Exception, ex,
                        LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
                }
                finally
                {
                    // serviceResponse is non-null only once UpdateCartItem has returned. Early
                    // returns for the offline server, an unsupported cart or any exception leave
                    // the cached user unchanged.
                    if (serviceResponse != null)
                    {
                        currentUser.SessionUid = serviceResponse.SessionGuid;
                        await CacheManager.InsertObject(CacheStorageType.Local, CacheStorageKeyType.CurrentLoggedInUser,
                            CacheStoreExpiryTimeType.Default, currentUser);
                    }
                }
            }

            // Uses the same localized offline message as the other two operations, with a null
            // exception.
            return CartMapper.CartResponseModelToFailure(FailureType.Offline, null,
                LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
        }
    }
}
