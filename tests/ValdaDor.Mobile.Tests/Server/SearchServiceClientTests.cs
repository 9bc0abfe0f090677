/*
 * Checks the search clients for companies, business units, cost centers, users, user types and
 * master data against the seeded shared server, signed in as the traveller. Each lookup is
 * asserted on an id, code or value from the seed. Three of the clients also get one case where an
 * unknown id or currency throws ClientException. GetCountries is the only call here made without a
 * session.
 */
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.User;
using ValdaDor.Mobile.Services.ServiceClient.Search;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Xunit;

namespace ValdaDor.Mobile.Tests.Server
{
    /// <summary>The company, master, user and company-user searches.</summary>
    [Collection("Server")]
    public class SearchServiceClientTests
    {
        private readonly ServerFixture _server;

        public SearchServiceClientTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public async Task CompanyAndUserSearchesFilter()
        {
            var session = await _server.Session();
            var company = new SearchCompanyServiceClient(_server.Configuration);
            // Type 1 together with the full name gives one company, while the first word alone
            // matches two, so name search matches on part of the name.
            Assert.Equal(3, Assert.Single(await company.GetCompanyDetailsByTypeAndName(session, 1, "Karoo Mining")).CompanyId);
            Assert.Equal(2, (await company.GetCompanyDetailsByName(session, "Karoo")).Count);
            Assert.Equal("Valda Demo Holdings", await company.GetCompanyNameById(session, 1));
            Assert.Equal(12, Assert.Single(await company.SearchBusinessUnits(session, 1, "Cape")).Id);
            Assert.True((await company.GetBusinessUnitOperationType(session, 1)).IsExpense);
            // The empty text applies no name filter, and with the active and row-limit options
            // given, unit 12 yields only cost center 104.
            Assert.Equal(new[] { 104 }, (await company.SearchCostCenters(session, 1, 12, "", ActiveType.Active, RowLimitType.RowLimit10)).Select(c => c.Id));
            Assert.Equal("SAL", Assert.Single(await company.SearchCartCostCenters(session, 11, "Sales")).Code);
            await Assert.ThrowsAsync<ClientException>(() => company.GetCompanyNameById(session, 999));

            var users = new SearchUserServiceClient(_server.Configuration);
            Assert.Contains("pieter@valdademo.test", await users.SearchUserById(session, 2));
            // An exact search on the employee number alone finds one user, id 3.
            Assert.Equal(3, Assert.Single(await users.SearchUsersExactOr(session, new UserSearchView { EmployeeNo = "E2007" })).Id);
            Assert.Equal(2, Assert.Single(await users.SearchAllUsers(session, "van Wyk")).Id);
            await Assert.ThrowsAsync<ClientException>(() => users.SearchUserById(session, 999));

            var byType = new SearchUserCompanyServiceClient(_server.Configuration);
            // An empty name with the approver type lists only user 2, and a name part with the
            // booker type finds only user 3.
            Assert.Equal(2, Assert.Single(await byType.SearchUserByUsersTypes(session, UserTypes.Approver, "")).Id);
            Assert.Equal(3, Assert.Single(await byType.SearchCompanyUsersByUserType(session, UserTypes.Booker, "Anna")).UserId);
        }

        [Fact]
        public async Task MasterDataAndExchangeRatesAreRead()
        {
            var session = await _server.Session();
            var master = new SearchMasterServiceClient(_server.Configuration);
            Assert.Contains(await master.GetCountries(), c => c.Code == "NA" && c.DialingCode == "+264");
            Assert.Contains(await master.GetCompanyTypes(session), t => t.Value == "TMC");
            Assert.NotEmpty(await master.GetBanks(session));
            Assert.Equal("EUR", Assert.Single(await master.GetExchangeRates(session, "Euro")).CurrencyCode);
            Assert.Equal(18.2m, (await master.GetExchangeRate(session, "USD", "ZAR")).ExchangeRateValue);
            Assert.Contains(await master.GetCardTypes(session), t => t.Value == "Visa");
            Assert.Contains(await master.GetLoyaltyTypes(session), t => t.VendorCode == "FH");
            Assert.NotEmpty(await master.GetMealTypes(session));
            Assert.Contains(await master.GetProvinces(session), p => p.Province == "Gauteng");
            // An unknown target currency throws rather than returning a rate.
            await Assert.ThrowsAsync<ClientException>(() => master.GetExchangeRate(session, "USD", "XXX"));
        }
    }
}
