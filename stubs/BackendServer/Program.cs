// Stand-in for the three servers the app calls: the central web service (Central, Expense, Cart,
// Approval2, Payment, Notification and Travel APIs and the two SignalR hubs), the older mobile
// service (Login/token, Approval, Feedback, Dashboard, UserProfile) and the maps place service.
// Start: dotnet run --project stubs/BackendServer -- --urls http://127.0.0.1:5080
// The app reaches it through its settings: WebServer and OldMobileServer at http://127.0.0.1:5080/,
// Google at http://127.0.0.1:5080/maps/api/.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Shared;
using ValdaDor.Mobile.Services.Models.Validation;

namespace BackendServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>Builds the server from the command line's arguments (e.g. --urls); tests start and stop it in-process.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var seedPath = builder.Configuration["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            builder.Services.AddSingleton(new Store(seedPath));
            // The app's hub client reads and writes PascalCase names with enums as text.
            builder.Services.AddSignalR(options => options.MaximumReceiveMessageSize = 1024 * 1024).AddNewtonsoftJsonProtocol(options =>
            {
                options.PayloadSerializerSettings.ContractResolver = new DefaultContractResolver();
                options.PayloadSerializerSettings.Converters.Add(new StringEnumConverter());
            });

            var app = builder.Build();
            var store = app.Services.GetRequiredService<Store>();
            // A body that is not of the shape a call takes is the caller's fault: 400.
            app.Use(async (context, next) =>
            {
                try
                {
                    await next(context);
                }
                catch (Exception e) when (!context.Response.HasStarted && (e is JsonException || e is InvalidDataException || e is InvalidOperationException || e is FormatException || e is BadHttpRequestException))
                {
                    await Http.Error(400, "The request is not in the expected form: " + e.Message).ExecuteAsync(context);
                }
            });
            CentralEndpoints.Map(app, store);
            ExpenseEndpoints.Map(app, store);
            TravelEndpoints.Map(app, store);
            TravelEndpoints.BookSeedTrips(store);
            OldServiceEndpoints.Map(app, store);
            GoogleEndpoints.Map(app, store);
            app.MapHub<AirAvailabilityHub>("/Travel/Hubs/Air/Availability");
            app.MapHub<BookingHub>("/Cart/Hubs/Travel/Booking");
            return app;
        }
    }

    /// <summary>Answers in the JSON the service clients read: Newtonsoft's default settings.</summary>
    public static class Http
    {
        public const string SessionKey = "session";

        public static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");

        public static IResult Text(object value) => Results.Content(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), "text/plain");

        public static async Task<T> Body<T>(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body);
            var text = await reader.ReadToEndAsync();
            return string.IsNullOrWhiteSpace(text) ? default : JsonConvert.DeserializeObject<T>(text);
        }

        /// <summary>An error answer: the status decides the exception the client raises (401/403 OAuth, 4xx client, 5xx server).</summary>
        public static IResult Error(int status, string message, string property = null)
        {
            var outcome = new RequestOutcome
            {
                Code = status,
                Message = message,
                Type = status == 400 ? OutcomeType.Validation : OutcomeType.Error,
                Errors = property == null ? new List<ValidationError>() : new List<ValidationError> { new ValidationError { PropertyName = property, Message = new List<string> { message } } }
            };
            return Results.Content(JsonConvert.SerializeObject(outcome), "application/json", null, status);
        }

        public static RequestOutcome<T> Outcome<T>(T data) where T : new() => new RequestOutcome<T> { Code = 200, Message = "OK", Type = OutcomeType.Success, Errors = new List<ValidationError>(), Data = data };

        public static Session Session(this HttpContext context) => (Session)context.Items[SessionKey];

        public static SeedUser User(this HttpContext context) => context.Session().User;

        /// <summary>Calls of the central service carry the sign-in session in the Travel-UID header.</summary>
        public static RouteGroupBuilder RequireSession(this RouteGroupBuilder group, Store store)
        {
            group.AddEndpointFilter(async (invocation, next) =>
            {
                var context = invocation.HttpContext;
                Session session = null;
                if (Guid.TryParse(context.Request.Headers["Travel-UID"].ToString(), out var uid))
                {
                    lock (store.Sync) session = store.SessionByUid(uid);
                }
                if (session == null)
                {
                    return Error(401, "The session is not valid. Please sign in again.");
                }
                context.Items[SessionKey] = session;
                return await next(invocation);
            });
            return group;
        }

        /// <summary>Calls of the older mobile service carry the access token as a bearer token.</summary>
        public static RouteGroupBuilder RequireBearer(this RouteGroupBuilder group, Store store)
        {
            group.AddEndpointFilter(async (invocation, next) =>
            {
                var context = invocation.HttpContext;
                var header = context.Request.Headers.Authorization.ToString();
                Session session = null;
                if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                {
                    lock (store.Sync) session = store.SessionByToken(header.Substring(7).Trim());
                }
                if (session == null)
                {
                    return Results.Content(JsonConvert.SerializeObject(new { Message = "Authorization has been denied for this request." }), "application/json", null, 401);
                }
                context.Items[SessionKey] = session;
                return await next(invocation);
            });
            return group;
        }

        public static string Mask(string email)
        {
            if (string.IsNullOrEmpty(email) || !email.Contains('@')) return email;
            var at = email.IndexOf('@');
            return email.Substring(0, 1) + new string('*', Math.Max(1, at - 1)) + email.Substring(at);
        }

        public static bool Matches(string filter, params string[] values)
        {
            return string.IsNullOrWhiteSpace(filter) || values.Any(v => v != null && v.Contains(filter.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }
}
