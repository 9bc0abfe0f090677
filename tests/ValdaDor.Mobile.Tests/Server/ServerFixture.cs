using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Login;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Login;
using ValdaDor.Mobile.Services.Configuration;
using ValdaDor.Mobile.Services.ServiceClient.Auth;
using Xunit;

namespace ValdaDor.Mobile.Tests.Server
{
    /// <summary>
    /// Starts the stand-in server (stubs/BackendServer) in-process once for every test class of the
    /// "Server" collection, on the web server address of the app's own settings
    /// (001's appsettings.Debug.json), and stops it at the end. Configuration is built from the same
    /// settings as App builds it, so the real service clients reach the server.
    /// </summary>
    public class ServerFixture : IAsyncLifetime
    {
        public const string Traveller = "thandi@valdademo.test";
        public const string TravellerPassword = "Travel#2026";
        public const string Approver = "pieter@valdademo.test";
        public const string ApproverPassword = "Approve#2026";

        private WebApplication _server;

        public ServerFixture()
        {
            var settings = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Server", "appsettings.Debug.json")));
            var services = settings["AppSettings"]["Services"];
            Configuration = new ValdaDorServiceConfiguration((string)services["WebServer"], (string)services["OldMobileServer"], (string)services["Google"]);
        }

        public ValdaDorServiceConfiguration Configuration { get; }

        /// <summary>What the server holds, for checking what a job left there.</summary>
        public BackendServer.Store Store => (BackendServer.Store)_server.Services.GetService(typeof(BackendServer.Store));

        public async Task InitializeAsync()
        {
            _server = BackendServer.Program.Build(new[] { "--urls", Configuration.ValdaDorDomain.TrimEnd('/') });
            await _server.StartAsync();
        }

        public async Task DisposeAsync()
        {
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        /// <summary>Signs in the way the app does (the older service's Login/token) and returns its answer.</summary>
        public Task<UserLoginResponseModel> SignIn(string email, string password)
        {
            return new AuthServiceClient(Configuration).OldMobileServiceLogin(new UserLoginRequestModel
            {
                GrantType = "password", Username = email, Password = password, IsOtpLogin = false, Platform = "Android"
            });
        }

        /// <summary>The session id that the central service's calls carry in Travel-UID.</summary>
        public async Task<Guid> Session(string email = Traveller, string password = TravellerPassword)
        {
            return Guid.Parse((await SignIn(email, password)).SessionUID);
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
