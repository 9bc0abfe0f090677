/*
 * Runs AuthServiceClient and SiteMessageServiceClient against the in-process server that
 * ServerFixture shares across the Server collection. Sessions come from the fixture's sign-in
 * through the older mobile login, and its SessionUID is then passed to the central service's
 * calls. The central Login is called separately. The server and its data outlive each test, so a
 * test that changes shared data, such as a message's read flag, puts it back.
 */
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.Auth;
using ValdaDor.Mobile.Services.ServiceClient.Auth;
using ValdaDor.Mobile.Services.ServiceClient.Messages;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Xunit;

namespace ValdaDor.Mobile.Tests.Server
{
    [Collection("Server")]
    public class AuthServiceClientTests
    {
        private readonly ServerFixture _server;
        private readonly AuthServiceClient _client;

        public AuthServiceClientTests(ServerFixture server)
        {
            _server = server;
            // The client is built from the fixture's Configuration, which points at the server
            // that ServerFixture.InitializeAsync started.
            _client = new AuthServiceClient(server.Configuration);
        }

        [Fact]
        public async Task SignInOpensASessionThatLogoutEnds()
        {
            var signIn = await _server.SignIn(ServerFixture.Traveller, ServerFixture.TravellerPassword);
            Assert.Equal("Thandi", signIn.UserFirstName);
            // ForcePasswordReset arrives as the text "False", not as a bool, so it is compared as
            // a string.
            Assert.Equal("False", signIn.ForcePasswordReset);
            var session = System.Guid.Parse(signIn.SessionUID);

            var central = await _client.Login(new Login { Username = ServerFixture.Traveller, Password = ServerFixture.TravellerPassword, AppType = 10 });
            Assert.True(central.Success);
            Assert.Equal(ServerFixture.Traveller, central.User.UserEmail);
            // The central Login reports a wrong password as Success false. The older login, as the
            // next test shows, throws ClientException instead.
            Assert.False((await _client.Login(new Login { Username = ServerFixture.Traveller, Password = "wrong" })).Success);

            Assert.True(await _client.IsSessionValid(session));
            Assert.Equal(1, (await _client.RefreshSession(session)).User.UserId);
            Assert.Equal(8, (await _client.GetPasswordRules(session)).MinLength);
            Assert.NotNull((await _client.GetMobileAppVersions()).MinimumAndroid);
            Assert.False((await _client.GetSsoSettings(ServerFixture.Traveller, false, true)).UseSso);

            // After Logout the same session id no longer validates, and a protected call throws
            // OAuthException, so the server itself must end the session.
            await _client.Logout(session);
            Assert.False(await _client.IsSessionValid(session));
            await Assert.ThrowsAsync<OAuthException>(() => _client.GetPasswordRules(session));
        }

        [Fact]
        public async Task WrongPasswordAndUnknownEmailFailAsClientErrors()
        {
            // This password differs from TravellerPassword only in its last character, so it is a
            // wrong password for a known account.
            await Assert.ThrowsAsync<ClientException>(() => _server.SignIn(ServerFixture.Traveller, "Travel#2025"));
            await Assert.ThrowsAsync<ClientException>(() => _client.ForgotPassword("nobody@valdademo.test"));
            await Assert.ThrowsAsync<ClientException>(() => _client.Register(new Register { EmailAddress = "someone@elsewhere.test" }));
            // UpdatePassword needs a valid session, so one is opened first. The failure then comes
            // only from the wrong old password.
            var session = await _server.Session();
            await Assert.ThrowsAsync<ClientException>(() => _client.UpdatePassword(session, new UpdatePassword { OldPassword = "wrong", NewPassword = "Another#2027" }));
        }

        [Fact]
        public async Task RegistrationAndPasswordResetSendAPin()
        {
            var registered = await _client.Register(new Register { EmailAddress = "lerato@valdademo.test" });
            Assert.Equal("lerato@valdademo.test", registered.EmailAddress);
            // The reset answer names the account by a masked form of the email, not the full
            // address.
            Assert.Contains("t*****@valdademo.test", (await _client.ForgotPassword(ServerFixture.Traveller)).Message);
        }
    
        [Fact]
        public async Task ASiteMessageMarkedReadIsNoLongerListed()
        {
            var session = await _server.Session(ServerFixture.Approver, ServerFixture.ApproverPassword);
            var messages = new SiteMessageServiceClient(_server.Configuration);
            // The server is shared: a job test may have read the seed's first message already.
            await messages.MarkSiteMessageAsRead(session, 1, false);
            var first = (await messages.GetSiteMessageList(session)).First();
            Assert.True(await messages.MarkSiteMessageAsRead(session, first.Id, true));
            Assert.DoesNotContain(await messages.GetSiteMessageList(session), m => m.Id == first.Id);
            // Marking the message unread again afterwards leaves the shared server as this test
            // found it.
            await messages.MarkSiteMessageAsRead(session, first.Id, false);
            // An unknown message id throws ClientException rather than returning false.
            await Assert.ThrowsAsync<ClientException>(() => messages.MarkSiteMessageAsRead(session, 999, true));
        }
    }
}
