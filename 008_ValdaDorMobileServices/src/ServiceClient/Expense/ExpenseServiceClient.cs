/*
 * Wraps a set of expense-related REST endpoints as async methods, and each method makes exactly
 * one request. Every method follows the same path. It builds ClientServiceOptions from the
 * configured ValdaDorDomain and a Travel-UID header that carries the caller's session GUID, then
 * opens a RestServiceClient. It asks ExpenseServiceConstants for the request URI, sends the
 * request and, where a result is expected, parses the response text with Newtonsoft.Json. The
 * class declares no fields of its own, so the methods can be called in any order. Any exception on
 * that path is handed to CreateRequiredException, and the exception it returns is thrown in its
 * place.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;

using ValdaDor.Mobile.Services.Models.Cart.CartType;
using ValdaDor.Mobile.Services.Models.Category;
using ValdaDor.Mobile.Services.Models.Expense.Receipt;
using ValdaDor.Mobile.Services.Models.Expense.Summary;
using ValdaDor.Mobile.Services.Models.Expense.Trip;
using ValdaDor.Mobile.Services.Models.Payment;
using ValdaDor.Mobile.Services.Models.Permissions;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Shared.ServiceClient.Base;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;

namespace ValdaDor.Mobile.Services.ServiceClient.Expense
{
    /// <summary>
    /// Implements IExpenseServiceClient on ServiceClientBase, which supplies ServiceConfiguration
    /// and CreateRequiredException. Every method creates and disposes its own RestServiceClient, so
    /// no client object is shared between calls. The session GUID is a parameter on each call and
    /// is never stored, so one instance can serve requests for different sessions.
    /// </summary>
    public class ExpenseServiceClient : ServiceClientBase<ValdaDorServiceConfiguration>, IExpenseServiceClient
    {
        /// <summary>
        /// The configuration is kept by the base class. Every method reads ValdaDorDomain from it
        /// when the call is made, so the domain it holds at that moment is the one used.
        /// </summary>
        public ExpenseServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {
        }

        /// <summary>
        /// Fetches the claim summary. Apart from the base URL, the only input the request carries
        /// is the session GUID in the Travel-UID header, because the URI builder takes no
        /// arguments.
        /// </summary>
        public async Task<ExpenseSummaryOverview> GetClaimSummary(Guid sessionUid)
        {
            // The try covers building the options, sending the request and parsing the response. A
            // failure at any of these steps, such as a network error or invalid JSON, ends in the
            // same catch.
            try
            {
                // The options are rebuilt on every call. BaseUrl is read from the configuration at
                // this moment, and HttpHandler() is called again for this client. Guid.ToString()
                // uses the default format, for example 0f8fad5b-d9cb-469f-a165-7167b3aeec1b, with
                // hyphens and no braces.
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                // The using block disposes the client when the method returns or when an exception
                // leaves the block. Disposal happens before the catch below runs.
                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    // The path comes from ExpenseServiceConstants, so any route change belongs
                    // there and not in this method.
                    var uri = ExpenseServiceConstants.GetClaimSummary();
                    // No request method is passed here, so the client's default method is used.
                    // The methods below that change data pass Post, Put, Delete or DeleteWithBody
                    // explicitly.
                    var rawResult = await restClient.SendRequestAsync(uri);

                    // If the response is the JSON literal null, the result is null and it is
                    // returned unchanged. Text that is not valid JSON makes DeserializeObject
                    // throw, and the catch below handles that.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpenseSummaryOverview>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                // catch (Exception) also catches cancellation and argument exceptions. Callers
                // only ever see the exception that CreateRequiredException returns, so their catch
                // clauses must match its type and not the type of the original failure.
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Loads category rules for one business unit. The filter and the four flags are passed to
        /// the URI builder unchanged, so how a null or empty filter, or several true flags at once,
        /// reach the server is decided in ExpenseServiceConstants.
        /// </summary>
        public async Task<List<ExpenseCategoryRules>> GetExpenseCategories(
            Guid sessionUid,
            int businessUnitId,
            string filter,
            bool isAdvance,
            bool isAllowance,
            bool isTripExpense,
            bool isGeneralExpense
        )
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    // The four bools are positional, so this argument order must match the
                    // builder's parameter order. Swapping two of them would still compile but
                    // would send the wrong flags.
                    var uri = ExpenseServiceConstants.GetExpenseCategories(businessUnitId, filter, isAdvance, isAllowance, isTripExpense, isGeneralExpense);
                    var rawResult = await restClient.SendRequestAsync(uri);

                    // An empty JSON array gives an empty list, but the literal null gives a null
                    // list. Callers that iterate the result need a null check.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ExpenseCategoryRules>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Reads one cart item as an ExpenseCart, selected in the URI by cartId and itemNumber.
        /// itemNumber is an int here, while UpdateCostCenters declares it as Int16. A value read
        /// here such as 40000 cannot be passed there without a cast, because Int16 stops at 32767.
        /// </summary>
        public async Task<ExpenseCart> GetClaimDetail(Guid sessionUid, int cartId, int itemNumber)
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var uri = ExpenseServiceConstants.GetClaimDetail(cartId, itemNumber);
                    var rawResult = await restClient.SendRequestAsync(uri);

                    // The whole item is parsed in one step. Nothing is cached, so every call makes
                    // a fresh request.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpenseCart>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Sends the full cost center allocation list for one cart item as the JSON body and reads
        /// nothing back. The only sign of success is that the returned task completes without an
        /// exception.
        /// </summary>
        public async Task UpdateCostCenters(
           Guid sessionUid,
           List<CostCenterAllocation> costCenters,
           int cartId,
           Int16 itemNumber)
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    // The list becomes a UTF-8 application/json body. An empty list is sent as []
                    // and a null list as the text null, because SerializeObject writes null for a
                    // null value.
                    var payload = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient.StringPayload(
                        Newtonsoft.Json.JsonConvert.SerializeObject(costCenters),
                        "application/json",
                        Encoding.UTF8);

                    // The payload is serialized before the URI is built and before any request
                    // goes out. A serialization failure therefore sends nothing to the server.
                    var uri = ExpenseServiceConstants.UpdateCostcenters(cartId, itemNumber);
                    // Post is passed explicitly. The response text is discarded, so anything the
                    // server returns is not available to the caller.
                    await restClient.SendRequestAsync(uri, RestServiceClient.RequestMethod.Post, payload);
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Lists ExpenseLinkedTrip entries for the given company and user ids. Those ids go only
        /// into the URI, while the session still travels in the Travel-UID header.
        /// </summary>
        public async Task<List<ExpenseLinkedTrip>> GetTripList(
            Guid sessionUid,
            int companyId,
            int userId
            )
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    // companyId and userId are passed positionally, and both are ints. Swapping
                    // them would compile without error and would query a different company and
                    // user pair.
                    var uri = ExpenseServiceConstants.GetTripList(
                        companyId,
                        userId
                    );

                    var rawResult = await restClient.SendRequestAsync(uri);

                    // A JSON array maps directly onto the list, and an empty array gives an empty
                    // list.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ExpenseLinkedTrip>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Reads the expense permissions. As with GetClaimSummary, the URI takes no arguments, so
        /// the session header is the only per-call input.
        /// </summary>
        public async Task<ExpensePermissions> GetExpensePermissions(Guid sessionUid)
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var uri = ExpenseServiceConstants.GetExpensePermissions();
                    var rawResult = await restClient.SendRequestAsync(uri);

                    // If the response is the literal null, this returns null, so code that reads
                    // permission flags must handle a missing object.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpensePermissions>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Removes one cart item. cartId, itemNumber and reAddToReceipts all travel only in the URI
        /// built by ExpenseServiceConstants.DeleteCartItem, and no body is sent.
        /// </summary>
        public async Task DeleteCartItem(Guid sessionUid, int cartId, int itemNumber, bool reAddToReceipts)
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var uri = ExpenseServiceConstants.DeleteCartItem(cartId, itemNumber, reAddToReceipts);
                    // Delete is passed explicitly and the response text is not read.
                    await restClient.SendRequestAsync(uri, RestServiceClient.RequestMethod.Delete);
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Fetches the receipt list, with no input beyond the session header.
        /// SyncReceiptsFromLastDate returns the same element type but adds a date to the URI.
        /// </summary>
        public async Task<List<ReceiptAttachment>> GetReceipts(Guid sessionUid)
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var uri = ExpenseServiceConstants.GetReceiptList();
                    var rawResult = await restClient.SendRequestAsync(uri);

                    // Each ReceiptAttachment is a new object built from the response, with no link
                    // to receipts the caller already holds.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ReceiptAttachment>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Fetches one receipt by id. No check is made on receiptId, so zero or negative values are
        /// placed in the URI as given.
        /// </summary>
        public async Task<ReceiptAttachment> GetReceiptById(Guid sessionUid, int receiptId)
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var uri = ExpenseServiceConstants.GetReceiptById(receiptId);
                    var rawResult = await restClient.SendRequestAsync(uri);

                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<ReceiptAttachment>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Uploads the caller's receipts with Put and returns the list parsed from the response.
        /// That list is a new set of objects, separate from the one passed in, so any values the
        /// server assigned are only in the returned list.
        /// </summary>
        public async Task<List<ReceiptAttachment>> SyncReceipts(Guid sessionUid, List<ReceiptAttachment> receipts)
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    // The list is serialized once, before the request is sent. Changes the caller
                    // makes to these receipts while the request is in flight are not included.
                    var payload = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient.StringPayload(
                        Newtonsoft.Json.JsonConvert.SerializeObject(receipts),
                        "application/json",
                        Encoding.UTF8);
                    var uri = ExpenseServiceConstants.SyncReceipts();
                    // Unlike the deletes, this method keeps the response text and parses it into
                    // List<ReceiptAttachment>.
                    var rawResult = await restClient.SendRequestAsync(uri, RestServiceClient.RequestMethod.Put, payload);

                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ReceiptAttachment>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Requests receipts relative to lastSyncDate. The date is turned into URI text by
        /// CheckLastSyncedReceipts, so its format and the handling of its Kind are decided there.
        /// </summary>
        public async Task<List<ReceiptAttachment>> SyncReceiptsFromLastDate(Guid sessionUid, DateTime lastSyncDate)
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var uri = ExpenseServiceConstants.CheckLastSyncedReceipts(lastSyncDate);
                    var rawResult = await restClient.SendRequestAsync(uri);

                    // An empty array gives an empty list, while the literal null gives null. A
                    // caller that merges the result into a local store must tell the two apart.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ReceiptAttachment>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Deletes several receipts in one request, sending the list as the body of a
        /// DeleteWithBody request. An empty list is still sent, as [], and a null list as the text
        /// null.
        /// </summary>
        public async Task DeleteManyReceipts(Guid sessionUid, List<ReceiptAttachment> deleteReceipts)
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var payload = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient.StringPayload(
                        Newtonsoft.Json.JsonConvert.SerializeObject(deleteReceipts),
                        "application/json",
                        Encoding.UTF8);
                    var uri = ExpenseServiceConstants.DeleteManyReceipts();
                    // The response text is not read, so which receipts were actually removed is
                    // not reported back to the caller.
                    await restClient.SendRequestAsync(uri, RestServiceClient.RequestMethod.DeleteWithBody, payload);
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Deletes a single receipt. The id travels only in the URI and no payload is passed.
        /// </summary>
        public async Task DeleteReceiptById(Guid sessionUid, int receiptId)
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var uri = ExpenseServiceConstants.DeleteReceiptById(receiptId);
                    // Completion without an exception is the only sign of success, because the
                    // response text is discarded.
                    await restClient.SendRequestAsync(uri, RestServiceClient.RequestMethod.DeleteWithBody);
                }
            }
            catch (Exception e)
            {
                throw CreateRequiredException(e);
            }
        }

        /// <summary>
        /// Loads the session's FormOfPayment list. The request has the same shape as GetReceipts:
        /// no URI arguments, the session header and a parsed array.
        /// </summary>
        public async Task<List<FormOfPayment>> GetFormOfPayment(Guid sessionUid) 
        {
            try
            {
                var clientOptions = new ValdaDor.Shared.ServiceClient.Rest.Options.ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new ValdaDor.Shared.ServiceClient.Rest.Options.Header[]
                        {
                            new ValdaDor.Shared.ServiceClient.Rest.Options.Header("Travel-UID", sessionUid.ToString())
                        }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new ValdaDor.Shared.ServiceClient.Rest.RestServiceClient(clientOptions))
                {
                    var uri = ExpenseServiceConstants.GetFormOfPayment();
                    var rawResult = await restClient.SendRequestAsync(uri);

                    // A null response yields a null list rather than an empty one, so a caller
                    // that fills a picker from this list needs a null check.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<FormOfPayment>>(rawResult);

                    return data;
                }
            }
            catch (Exception e)
            {
                // As everywhere in this class, the exception returned by CreateRequiredException
                // replaces the original one.
                throw CreateRequiredException(e);
            }
        }
    }
}
