/*
 * Runs company-related lookups against a remote search service and turns every outcome into a
 * typed result, so callers do not have to handle exceptions. Each public method follows the same
 * sequence: check that the device is online, read the server configuration, load the logged-in
 * user, call the service client with that user's session id, and map the response into a success
 * result. Each way the call can stop becomes a failure result with a failure type and a message
 * for the user. This covers no connectivity, a server flagged offline, and an exception from any
 * step. The cache manager is only handed to the base class; the service client field is the one
 * dependency used directly.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.Cache;
using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Abstractions.ServiceClients;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Repository.Repository.Base;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Shared.ServiceClient.Exceptions;
using DataModelsEnums = ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using TPLDataModels = ValdaDor.Mobile.Platform.Models.DataModels;
using TPLPlatformModels = ValdaDor.Mobile.Platform.Models.PlatformModels;

namespace ValdaDor.Mobile.Repository.Repository.Search
{
	/// <summary>
	/// Gets connectivity checks, server configuration, current-user lookup and exception logging
	/// from RepositoryBase. All six public methods repeat the same guard-and-catch skeleton, so a
	/// change to error handling has to be made in each of them.
	/// </summary>
	public class SearchCompanyRepository : RepositoryBase, ISearchCompanyRepository
	{
		/// <summary>
		/// Service client that performs every remote call in this class; it is set once in the
		/// constructor and never replaced.
		/// </summary>
		private readonly ISearchCompanyServiceClient _searchCompanyServiceClient;
		/// <summary>
		/// The cache manager goes straight to the base constructor; this class keeps no reference
		/// to it.
		/// </summary>
		public SearchCompanyRepository(ICacheManager cacheManager, ISearchCompanyServiceClient searchCompanyServiceClient) : base(cacheManager)
		{
			_searchCompanyServiceClient = searchCompanyServiceClient;
		}

		/// <summary>
		/// Searches companies by a numeric type and a name. On success the list result is built by
		/// the mapper from the service response. Otherwise a failure result records which guard or
		/// exception stopped the call.
		/// </summary>
		public async Task<Result<List<TPLDataModels.Company.CompanySearchDetail>>> GetCompanyDetailsByTypeAndName(int type, string companyName)
		{
			// Connectivity is checked first, so an offline device gets a failure at once without
			// reading the server configuration or the user.
			if (IsDeviceOnline())
			{
				try
				{
					// The server configuration is read without awaiting. When it reports the
					// server as not online, the method returns a ServerOfflineException failure
					// that carries the configuration's own message, and no remote call is made.
					var serverOffline = FetchServerConfig();
					if (!serverOffline.IsOnline)
						if (!serverOffline.IsOnline)
							return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ServerOfflineException, null, serverOffline.Message);

					// The logged-in user's session id is what authenticates the service call. An
					// exception while loading the user reaches the same catch blocks as a service
					// error.
					var currentUser = await GetCurrentLoggedInUser();
					var serviceResponse = await _searchCompanyServiceClient.GetCompanyDetailsByTypeAndName(currentUser.SessionUid, type, companyName);
					var result = SearchCompanyMapper.CompanyNameSearchListToSuccess(serviceResponse);
					return result;
				}
				catch (OAuthException exception)
				{
					// Authorization failures are the only caught type that is not logged; the user
					// sees the localized session-expired text.
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
				}
				catch (ClientException exception)
				{
					// C# tries catch clauses from top to bottom, so a derived exception type must
					// come before any base type it inherits from. The final Exception clause takes
					// whatever is left.
					LogServiceClientException(exception);
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
				}
				catch (ServerException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
				}
				catch (ServiceClientException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
				}
				catch (ServerOfflineException exception)
				{
					LogServiceClientException(exception);
					// A ServerOfflineException raised during the call is reported under the
					// ServiceClientException failure type and keeps the exception's own message
					// instead of a localized one.
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, exception.Message);
				}
				catch (ServiceTimeoutException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
				}
				catch (Exception exception)
				{
					LogServiceClientException(exception);
					// Catch-all: any exception thrown inside the try block ends here, so the
					// caller gets a failure result rather than an exception.
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
				}
			}
			else
			{
				// Offline path: no exception object is attached, only the Offline failure type and
				// a localized message.
				return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
			}
		}

		/// <summary>
		/// Same flow as the type-and-name search but filtered by name alone. It uses the same
		/// company list mappers, so both searches return the same result shape.
		/// </summary>
		public async Task<Result<List<TPLDataModels.Company.CompanySearchDetail>>> GetCompanyDetailsByName(string companyName)
		{
			if (IsDeviceOnline())
			{
				try
				{
					var serverOffline = FetchServerConfig();
					if (!serverOffline.IsOnline)
						if (!serverOffline.IsOnline)
							return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ServerOfflineException, null, serverOffline.Message);

					var currentUser = await GetCurrentLoggedInUser();
					// companyName is passed on as given, without trimming or a null check here.
					var serviceResponse = await _searchCompanyServiceClient.GetCompanyDetailsByName(currentUser.SessionUid, companyName);
					var result = SearchCompanyMapper.CompanyNameSearchListToSuccess(serviceResponse);
					return result;
				}
				catch (OAuthException exception)
				{
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
				}
				catch (ClientException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
				}
				catch (ServerException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
				}
				catch (ServiceClientException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
				}
				catch (ServerOfflineException exception)
				{
					LogServiceClientException(exception);
					// As in the other methods, this branch keeps the exception's message and uses
					// the ServiceClientException failure type.
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, exception.Message);
				}
				catch (ServiceTimeoutException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
				}
				catch (Exception exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
				}
			}
			else
			{
				// Offline failure built the same way as in the other methods: Offline type, no
				// exception, localized message.
				return SearchCompanyMapper.CompanyNameSearchListToFailure(DataModelsEnums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
			}
		}

		/// <summary>
		/// Looks up a single company name. It uses the generic string mappers from BaseMapper
		/// instead of the search list mappers, so failures carry the same failure types but a
		/// ResultString payload.
		/// </summary>
		public async Task<ResultString> GetCompanyNameById(int companyId)
		{
			if (IsDeviceOnline())
			{
				try
				{
					// The server-offline guard here returns a string failure rather than a list
					// failure; the check itself is the same.
					var serverOffline = FetchServerConfig();
					if (!serverOffline.IsOnline)
						if (!serverOffline.IsOnline)
							return BaseMapper.GenericStringResultToFailure(DataModelsEnums.FailureType.ServerOfflineException, null, serverOffline.Message);

					var currentUser = await GetCurrentLoggedInUser();
					var serviceResponse = await _searchCompanyServiceClient.GetCompanyNameById(currentUser.SessionUid, companyId);

					// A null response is the one case checked after the call. It becomes a
					// ServiceClientException failure with an empty message and no exception. An
					// empty string is not null, so it is returned as a success.
					if (serviceResponse == null)
					{
						return BaseMapper.GenericStringResultToFailure(DataModelsEnums.FailureType.ServiceClientException, null, string.Empty);
					}
					// The name is wrapped as success data, with an empty string as the second
					// argument.
					var result = BaseMapper.GenericStringResultToSuccess(serviceResponse, string.Empty);

					return result;
				}
				catch (OAuthException exception)
				{
					// As in the list searches, authorization failures skip logging.
					return BaseMapper.GenericStringResultToFailure(DataModelsEnums.FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
				}
				catch (ClientException exception)
				{
					LogServiceClientException(exception);
					return BaseMapper.GenericStringResultToFailure(DataModelsEnums.FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
				}
				catch (ServerException exception)
				{
					LogServiceClientException(exception);
					return BaseMapper.GenericStringResultToFailure(DataModelsEnums.FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
				}
				catch (ServiceClientException exception)
				{
					LogServiceClientException(exception);
					return BaseMapper.GenericStringResultToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
				}
				catch (ServerOfflineException exception)
				{
					LogServiceClientException(exception);
					return BaseMapper.GenericStringResultToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, exception.Message);
				}
				catch (ServiceTimeoutException exception)
				{
					LogServiceClientException(exception);
					return BaseMapper.GenericStringResultToFailure(DataModelsEnums.FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
				}
				catch (Exception exception)
				{
					LogServiceClientException(exception);
					return BaseMapper.GenericStringResultToFailure(DataModelsEnums.FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
				}
			}
			else
			{
				return BaseMapper.GenericStringResultToFailure(DataModelsEnums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
			}
		}

		/// <summary>
		/// Searches a company's business units by name, then fills in each unit's operation type
		/// with a separate service call. N units therefore cost 1 + N requests, made one after
		/// another; for example, 3 units cost 4 requests.
		/// </summary>
		public async Task<Result<List<TPLDataModels.Shared.BusinessUnit>>> SearchBusinessUnits(int companyId, string name)
		{
			if (IsDeviceOnline())
			{
				try
				{
					// Returns a business-unit list failure when the configuration reports the
					// server offline, before any user lookup.
					var serverOffline = FetchServerConfig();
					if (!serverOffline.IsOnline)
						if (!serverOffline.IsOnline)
							return SearchCompanyMapper.BusinessUnitListToFailure(DataModelsEnums.FailureType.ServerOfflineException, null, serverOffline.Message);

					var currentUser = await GetCurrentLoggedInUser();
					// A companyId of 0, the int default, means the logged-in user's company is
					// used. For example, SearchBusinessUnits(0, "North ") queries the user's
					// company for "North". Trailing whitespace is removed from name. A null name
					// throws at TrimEnd and comes back as an Exception failure from the catch-all.
					var serviceResponse = await _searchCompanyServiceClient.SearchBusinessUnits(currentUser.SessionUid, companyId == default ? currentUser.Company.Id : companyId, name.TrimEnd());
					var result = SearchCompanyMapper.BusinessUnitListToSuccess(serviceResponse);

					// When the mapper produced no data, the result is returned as it is and no
					// operation-type calls are made.
					if (result.Data == null)
						return result;

					foreach (var businessUnit in result.Data)
					{
						// Each call is awaited in turn and its value is written onto the mapped
						// object in place. If any one call throws, the method returns a failure
						// and the partly filled list is dropped.
						businessUnit.CompanyOperationType = await _searchCompanyServiceClient.GetBusinessUnitOperationType(currentUser.SessionUid, businessUnit.Id);
					}

					return result;
				}
				catch (OAuthException exception)
				{
					return SearchCompanyMapper.BusinessUnitListToFailure(DataModelsEnums.FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
				}
				catch (ClientException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.BusinessUnitListToFailure(DataModelsEnums.FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
				}
				catch (ServerException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.BusinessUnitListToFailure(DataModelsEnums.FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
				}
				catch (ServiceClientException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.BusinessUnitListToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
				}
				catch (ServerOfflineException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.BusinessUnitListToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, exception.Message);
				}
				catch (ServiceTimeoutException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.BusinessUnitListToFailure(DataModelsEnums.FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
				}
				catch (Exception exception)
				{
					LogServiceClientException(exception);
					// This also covers a NullReferenceException from a null name or from a user
					// without a company when companyId is 0.
					return SearchCompanyMapper.BusinessUnitListToFailure(DataModelsEnums.FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
				}
			}
			else
			{
				return SearchCompanyMapper.BusinessUnitListToFailure(DataModelsEnums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
			}
		}

		/// <summary>
		/// Searches cost centers for a company and business unit. The platform enums for active
		/// state and row limit are converted by name to the service client's enums before the call.
		/// </summary>
		public async Task<Result<List<TPLDataModels.Shared.CostCenter>>> SearchCostCenters(int companyId, int businessUnitId, string name, ValdaDor.Mobile.Platform.Models.Enums.ActiveType activeType, ValdaDor.Mobile.Platform.Models.Enums.RowLimitType rowLimit)
		{
			if (IsDeviceOnline())
			{
				try
				{
					// Same server-offline guard as the other methods, returning a cost-center list
					// failure.
					var serverOffline = FetchServerConfig();
					if (!serverOffline.IsOnline)
						if (!serverOffline.IsOnline)
							return SearchCompanyMapper.CostCenterListToFailure(DataModelsEnums.FailureType.ServerOfflineException, null, serverOffline.Message);

					var currentUser = await GetCurrentLoggedInUser();
					// A companyId of 0 falls back to the user's company, as in
					// SearchBusinessUnits, and name is end-trimmed. For the enums, ToString gives
					// the member name and Enum.TryParse, which is case-sensitive here, looks it up
					// in the target enum, so Active maps to Active. A name the target enum lacks
					// makes TryParse fail, and Active or RowLimit10 is used instead. An undefined
					// value prints as digits, which TryParse accepts as a number.
					var serviceResponse = await _searchCompanyServiceClient.SearchCostCenters(currentUser.SessionUid, companyId == default ? currentUser.Company.Id : companyId, businessUnitId, name.TrimEnd(),
						(Enum.TryParse(activeType.ToString(), out ValdaDor.Mobile.Services.Models.Enums.ActiveType tplActiveType) ? tplActiveType : ValdaDor.Mobile.Services.Models.Enums.ActiveType.Active),
						(Enum.TryParse(rowLimit.ToString(), out ValdaDor.Mobile.Services.Models.Enums.RowLimitType tplRowLimit) ? tplRowLimit : ValdaDor.Mobile.Services.Models.Enums.RowLimitType.RowLimit10));

					var result = SearchCompanyMapper.CostCenterListToSuccess(serviceResponse);
					return result;
				}
				catch (OAuthException exception)
				{
					return SearchCompanyMapper.CostCenterListToFailure(DataModelsEnums.FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
				}
				catch (ClientException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CostCenterListToFailure(DataModelsEnums.FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
				}
				catch (ServerException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CostCenterListToFailure(DataModelsEnums.FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
				}
				catch (ServiceClientException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CostCenterListToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
				}
				catch (ServerOfflineException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CostCenterListToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, exception.Message);
				}
				catch (ServiceTimeoutException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CostCenterListToFailure(DataModelsEnums.FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
				}
				catch (Exception exception)
				{
					LogServiceClientException(exception);
					// Enum conversion never throws, because TryParse reports failure through its
					// return value; exceptions reaching here come from the user lookup, trimming
					// or the service call.
					return SearchCompanyMapper.CostCenterListToFailure(DataModelsEnums.FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
				}
			}
			else
			{
				return SearchCompanyMapper.CostCenterListToFailure(DataModelsEnums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
			}
		}

		/// <summary>
		/// Searches cost-center allocations by business unit and name, and returns them through the
		/// cart-specific mappers rather than the cost-center ones.
		/// </summary>
		public async Task<Result<List<TPLDataModels.Shared.CostCenterAllocation>>> SearchCartCostCenters(int businessUnitId, string name)
		{
			if (IsDeviceOnline())
			{
				try
				{
					var serverOffline = FetchServerConfig();
					if (!serverOffline.IsOnline)
						if (!serverOffline.IsOnline)
							return SearchCompanyMapper.CartCostCenterListToFailure(DataModelsEnums.FailureType.ServerOfflineException, null, serverOffline.Message);

					var currentUser = await GetCurrentLoggedInUser();
					// A businessUnitId of 0 is replaced by currentUser.Company.Id before the call.
					// The name is sent as given, without the TrimEnd applied in
					// SearchBusinessUnits and SearchCostCenters.
					var serviceResponse = await _searchCompanyServiceClient.SearchCartCostCenters(currentUser.SessionUid, (businessUnitId == default) ? currentUser.Company.Id : businessUnitId, name);
					var result = SearchCompanyMapper.CartCostCenterListToSuccess(serviceResponse);
					return result;
				}
				catch (OAuthException exception)
				{
					return SearchCompanyMapper.CartCostCenterListToFailure(DataModelsEnums.FailureType.OAuthAuthorizationException, exception, LocalizationHelper.Localize(LocalizationKey.LoginSessionExpired));
				}
				catch (ClientException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CartCostCenterListToFailure(DataModelsEnums.FailureType.ClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryClientException));
				}
				catch (ServerException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CartCostCenterListToFailure(DataModelsEnums.FailureType.ServerException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServerException));
				}
				catch (ServiceClientException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CartCostCenterListToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceClientException));
				}
				catch (ServerOfflineException exception)
				{
					LogServiceClientException(exception);
					// Like the other methods, a ServerOfflineException here keeps its own message
					// under the ServiceClientException failure type.
					return SearchCompanyMapper.CartCostCenterListToFailure(DataModelsEnums.FailureType.ServiceClientException, exception, exception.Message);
				}
				catch (ServiceTimeoutException exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CartCostCenterListToFailure(DataModelsEnums.FailureType.ServiceTimeoutException, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryServiceTimeoutException));
				}
				catch (Exception exception)
				{
					LogServiceClientException(exception);
					return SearchCompanyMapper.CartCostCenterListToFailure(DataModelsEnums.FailureType.Exception, exception, LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured));
				}
			}
			else
			{
				// The offline branch builds its failure without reading the server configuration
				// or the user.
				return SearchCompanyMapper.CartCostCenterListToFailure(DataModelsEnums.FailureType.Offline, null, LocalizationHelper.Localize(LocalizationKey.RepositoryDeviceOffline));
			}
		}
	}
}
