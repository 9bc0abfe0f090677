/*
 * Wraps a remote service's profile endpoints as async methods that read, save and delete a session
 * user's profile, extra profile data, company profile, cars, documents, loyalty entries, addresses
 * and signature. Every method takes the same path: it builds a ClientServiceOptions from the
 * configured ValdaDorDomain plus a Travel-UID header carrying the session Guid, opens a
 * RestServiceClient in a using block, and sends one request to an endpoint that
 * CentralServiceConstants builds. It then turns the raw string reply into a result: JSON via
 * Newtonsoft for reads, and Int32.Parse for saves and deletes. Any exception on that path is
 * handed to CreateRequiredException, and whatever that returns is thrown. The class holds no
 * fields of its own; each call reads ServiceConfiguration and the static RestServiceFactory
 * settings at call time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.RestClient;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.Models.Settings;
using ValdaDor.Mobile.Services.Models.User;
using ValdaDor.Shared.ServiceClient.Rest;
using ValdaDor.Shared.ServiceClient.Rest.Options;
using Akavache;
using System.Reactive.Linq;
using System.IO;
using Newtonsoft.Json;

namespace ValdaDor.Mobile.Services.ServiceClient.MyProfile
{
    /// <summary>
    /// Implements IMyProfileServiceClient on ServiceClientBase, which supplies ServiceConfiguration
    /// for the base URL and CreateRequiredException, used in every catch block to build the
    /// exception that is rethrown.
    /// </summary>
    public class MyProfileServiceClient : ValdaDor.Shared.ServiceClient.Base.ServiceClientBase<ValdaDorServiceConfiguration>, IMyProfileServiceClient
    {
        /// <summary>
        /// Only passes the configuration to the base class. The session Guid is a per-call argument
        /// rather than instance state, so one instance can send requests for different sessions.
        /// </summary>
        public MyProfileServiceClient(ValdaDorServiceConfiguration serviceConfiguration) : base(serviceConfiguration)
        {

        }

        /// <summary>
        /// Fetches the profile for the session in sessionUid. The Guid reaches the server only as
        /// the Travel-UID header value, written in Guid.ToString()'s default form of 32 hex digits
        /// split by hyphens.
        /// </summary>
        public async Task<UserProfile> GetUserProfile(System.Guid sessionUid)
        {
            try
            {
                // Options are rebuilt on every call. HttpHandler is a delegate that is invoked
                // here, so each client gets whatever handler it returns at that moment.
                // EnableConsoleLogging is also read now, so changes to either static setting apply
                // from the next request.
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                // The client is disposed when the block is left, which happens only after the
                // awaited request finishes, whether it succeeds or throws.
                using (var restClient = new RestServiceClient(options))
                {
                    // Only the endpoint is passed, with no request method or payload, so the
                    // client's default method is used.
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetUserProfile());

                    // A reply that is the JSON literal null gives a null UserProfile rather than
                    // an exception, so callers must check for null. Malformed JSON throws a
                    // Newtonsoft exception, which the catch below wraps.
                    var data = JsonConvert.DeserializeObject<UserProfile>(rawResult);
                    return data;
                }


            }
            catch (Exception e)
            {
                // Errors from building the options, from the request and from parsing all arrive
                // here. The object actually thrown is whatever CreateRequiredException returns for
                // e, and each method in this class handles failures the same way.
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Posts the whole profile as a JSON body and returns the integer the server replies with.
        /// A null request still sends a body, because JsonConvert.SerializeObject(null) yields the
        /// text null.
        /// </summary>
        public async Task<int> SaveUserProfile(System.Guid sessionUid, UserProfile request)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions
                    {
                        Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) }
                    },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    // Serialized with default Newtonsoft settings. Property names therefore follow
                    // the UserProfile model and its attributes, and null properties are included
                    // as null rather than omitted.
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.SaveUserProfile(), RestServiceClient.RequestMethod.POST, payload);

                    // The reply must be a bare integer. For example, "17" or " 17 " gives 17,
                    // while 17.0, a quoted JSON string, or anything above 2147483647 throws
                    // FormatException or OverflowException, which the catch wraps.
                    var newId = Int32.Parse(rawResult);
                    return newId;
                }

            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Same read path as GetUserProfile but for the extra profile data; a null JSON reply again
        /// returns null.
        /// </summary>
        public async Task<UserProfileAdditional> GetUserProfileAdditional(System.Guid sessionUid)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetUserProfileAdditional());

                    var data = JsonConvert.DeserializeObject<UserProfileAdditional>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Same JSON POST and integer reply as SaveUserProfile, sent to the
        /// SaveUserProfileAdditional endpoint.
        /// </summary>
        public async Task<int> SaveUserProfileAdditional(System.Guid sessionUid, UserProfileAdditional request)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.SaveUserProfileAdditional(), RestServiceClient.RequestMethod.POST, payload);

                    var newId = Int32.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Reads the company profile as UserCompanyProfile. Null JSON gives null, and any failure
        /// is wrapped the same way as the other reads.
        /// </summary>
        public async Task<UserCompanyProfile> GetUserCompanyProfile(System.Guid sessionUid)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetUserCompanyProfile());

                    var data = JsonConvert.DeserializeObject<UserCompanyProfile>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// The request type here is UserProfileCompany, not the UserCompanyProfile that
        /// GetUserCompanyProfile returns. A value read by one cannot be passed straight to the
        /// other without mapping.
        /// </summary>
        public async Task<int> SaveUserCompanyProfile(System.Guid sessionUid, UserProfileCompany request)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.SaveUserCompanyProfile(), RestServiceClient.RequestMethod.POST, payload);

                    var newId = Int32.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// A JSON array becomes a List&lt;UserCar&gt;. An empty array [] yields an empty list,
        /// while a literal null yields null, so code that loops over the result must handle both.
        /// </summary>
        public async Task<List<UserCar>> GetUserCars(System.Guid sessionUid)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetUserCars());

                    var data = JsonConvert.DeserializeObject<List<UserCar>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Cars are written only through this JSON POST, since the class has no separate update
        /// method. The integer in the reply is returned unchanged.
        /// </summary>
        public async Task<int> SaveUserCar(System.Guid sessionUid, UserCar request)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.SaveUserCar(), RestServiceClient.RequestMethod.POST, payload);

                    var newId = Int32.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// The id is sent neither in a body nor in a header; it reaches the server only through the
        /// path CentralServiceConstants.DeleteUserCar(id) builds, on a DELETE with no payload. The
        /// reply is parsed as an int like the saves, so an empty or non-numeric reply ends in the
        /// catch even if the server completed the delete.
        /// </summary>
        public async Task<int> DeleteUserCar(System.Guid sessionUid, int id)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.DeleteUserCar(id), RestServiceClient.RequestMethod.DELETE);

                    var newId = Int32.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Returns the user's documents from a JSON array. As with cars, [] gives an empty list and
        /// null gives null.
        /// </summary>
        public async Task<List<UserDocument>> GetUserDocuments(System.Guid sessionUid)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetUserDocuments());

                    var data = JsonConvert.DeserializeObject<List<UserDocument>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Uploads document metadata plus one file as a multipart form instead of JSON. The method
        /// takes ownership of stream: the finally block disposes it after success, after failure
        /// and after the catch rethrows. Callers must not reuse the stream afterwards, and it must
        /// not be null.
        /// </summary>
        public async Task<int> SaveUserDocument(System.Guid sessionUid, UserDocument request, FileStream stream)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    // Every form value is text, and all eleven keys are always present. Null
                    // strings become empty fields rather than being left out; for example, a null
                    // Number goes out as an empty Number field, which the server cannot tell apart
                    // from an empty number. MultiEntryVisa and DateAdministered use ?. and then
                    // ??, so a null value also becomes an empty field. A null request throws on
                    // its first dereference, and the catch wraps that.
                    var stringContent = new Dictionary<string, string>()
                    {
                        { "Id", request.Id.ToString() },
                        { "Type", request.Type ?? "" },
                        { "Number", request.Number ?? "" },
                        { "CountryCode", request.CountryCode ?? "" },
                        { "Expiry", (request.Expiry).ToString() },
                        { "IsDefault", request.IsDefault.ToString() },
                        { "Attachment", request.Attachment.ToString() },
                        { "Description", request.Description ?? "" },
                        { "Country", request.Country ?? "" },
                        { "MultiEntryVisa", request.MultiEntryVisa?.ToString() ?? "" },
                        { "DateAdministered", request.DateAdministered?.ToString() ?? "" }
                    };
                    // The file is the only file part and goes under the form key file, the same
                    // key the loyalty and signature uploads use.
                    var fileContent = new Dictionary<string, FileStream>() { { "file", stream } };
                    var payload = new RestServiceClient.MultiPartFormContentPayload(stringContent, fileContent);

                    // POST is required here because the multipart payload travels as the request
                    // body.
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.SaveUserDocument(), RestServiceClient.RequestMethod.POST, payload);

                    // Int32.Parse follows the same rule as in the other saves: whitespace around
                    // digits is accepted, but decimals, quoted strings and out-of-range values
                    // throw.
                    var newId = Int32.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }
            finally
            {
                // This runs after the using block has already disposed the client. The client has
                // therefore finished with the stream before it is closed here, on both the success
                // and the exception paths.
                stream.Dispose();
            }
        }

        /// <summary>
        /// Deletes by id through the path DeleteUserDocument(id) builds, using DELETE with no body.
        /// The integer reply is parsed and returned as in DeleteUserCar.
        /// </summary>
        public async Task<int> DeleteUserDocument(System.Guid sessionUid, int id)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.DeleteUserDocument(id), RestServiceClient.RequestMethod.DELETE);

                    var newId = Int32.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Returns loyalty entries from a JSON array, with the same empty-list and null outcomes as
        /// the other list reads.
        /// </summary>
        public async Task<List<UserLoyalty>> GetUserLoyalties(System.Guid sessionUid)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetUserLoyalties());

                    var data = JsonConvert.DeserializeObject<List<UserLoyalty>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Multipart upload like SaveUserDocument, with the same ownership rule: stream is disposed
        /// in the finally block whatever the outcome, so it must be non-null and is unusable
        /// afterwards.
        /// </summary>
        public async Task<int> SaveUserLoyalty(System.Guid sessionUid, UserLoyalty request, FileStream stream)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    // Eight text fields, always all present. Null strings become empty, and
                    // AttachmentGuid is sent in its hyphenated Guid form or as an empty field when
                    // null. VendorId and SectorTypeId are turned into text with plain ToString.
                    var stringContent = new Dictionary<string, string>()
                    {
                        { "Id", request.Id.ToString() },
                        { "Number", request.Number ?? "" },
                        { "Type", request.Type ?? "" },
                        { "VendorId", request.VendorId.ToString() },
                        { "VendorCode", request.VendorCode ?? "" },
                        { "AttachmentGuid", request.AttachmentGuid?.ToString() ?? "" },
                        { "SectorTypeId", request.SectorTypeId.ToString() },
                        { "VendorName", request.VendorName ?? "" },
                    };
                    var fileContent = new Dictionary<string, FileStream>() { { "file", stream } };
                    var payload = new RestServiceClient.MultiPartFormContentPayload(stringContent, fileContent);

                    // The loyalty form goes to the SaveUserLoyalty endpoint as a POST with the
                    // file under the key file.
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.SaveUserLoyalty(), RestServiceClient.RequestMethod.POST, payload);

                    // A non-integer reply throws here and reaches the catch, while the finally
                    // block still disposes the stream.
                    var newId = Int32.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }
            finally
            {
                // Runs after the client is disposed and after any rethrow from the catch, so the
                // stream is closed on every exit from the method.
                stream.Dispose();
            }
        }

        /// <summary>
        /// Same DELETE-by-path pattern as the other deletes; the id travels only in the endpoint
        /// path.
        /// </summary>
        public async Task<int> DeleteUserLoyalty(System.Guid sessionUid, int id)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.DeleteUserLoyalty(id), RestServiceClient.RequestMethod.DELETE);

                    var newId = Int32.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Returns the user's addresses from a JSON array; [] gives an empty list and null gives
        /// null.
        /// </summary>
        public async Task<List<UserAddress>> GetUserAddresses(System.Guid sessionUid)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetUserAddresses());

                    var data = JsonConvert.DeserializeObject<List<UserAddress>>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Addresses use a JSON body, unlike documents and loyalty entries, which use multipart
        /// forms. A null request sends the text null.
        /// </summary>
        public async Task<int> SaveUserAddress(System.Guid sessionUid, UserAddress request)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var payload = new RestServiceClient.StringPayload(JsonConvert.SerializeObject(request), "application/json", Encoding.UTF8);
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.SaveUserAddress(), RestServiceClient.RequestMethod.POST, payload);

                    var newId = Int32.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Deletes an address through the path built from id. Any reply that is not a bare integer
        /// ends in the catch.
        /// </summary>
        public async Task<int> DeleteUserAddress(System.Guid sessionUid, int id)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.DeleteUserAddress(id), RestServiceClient.RequestMethod.DELETE);

                    var newId = Int32.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Reads the signature details as a single JSON object; a null JSON reply returns null
        /// rather than throwing.
        /// </summary>
        public async Task<UserSignatureDetail> GetUserSignature(System.Guid sessionUid)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.GetUserSignature());

                    var data = JsonConvert.DeserializeObject<UserSignatureDetail>(rawResult);
                    return data;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }

        }

        /// <summary>
        /// Uploads only a file. No request metadata is sent besides the Travel-UID header, and
        /// stream is disposed in the finally block on every path, so it must be non-null.
        /// </summary>
        public async Task<int> SaveUserSignature(System.Guid sessionUid, FileStream stream)
        {
            try
            {
                var options = new ClientServiceOptions()
                {
                    BaseUrl = this.ServiceConfiguration.ValdaDorDomain,
                    AuthOptions = new ClientAuthOptions { Headers = new Header[] { new Header("Travel-UID", sessionUid.ToString()) } },
                    CustomClientHandler = RestServiceFactory.HttpHandler.Invoke(),
                    EnableLogging = RestServiceFactory.EnableConsoleLogging
                };

                using (var restClient = new RestServiceClient(options))
                {
                    // Left empty so the multipart form carries only the file part; the payload
                    // type still takes a string dictionary alongside the files.
                    var stringContent = new Dictionary<string, string>() { };
                    var fileContent = new Dictionary<string, FileStream>() { { "file", stream } };
                    var payload = new RestServiceClient.MultiPartFormContentPayload(stringContent, fileContent);

                    var rawResult = await restClient.SendRequestAsync(CentralServiceConstants.SaveUserSignature(), RestServiceClient.RequestMethod.POST, payload);

                    // Parsed the same way as the other saves, so the reply must be a bare integer
                    // within Int32 range.
                    var newId = Int32.Parse(rawResult);
                    return newId;
                }
            }
            catch (Exception e)
            {
                throw this.CreateRequiredException(e);
            }
            finally
            {
                // Closes the caller's stream after the using block has disposed the client,
                // including when the catch has rethrown.
                stream.Dispose();
            }
        }
    }
}
