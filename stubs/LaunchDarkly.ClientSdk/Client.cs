// Stands in for LdClient, IFlagTracker and FlagValueChangeEvent of the feature flag client SDK
// (LaunchDarkly.Sdk.Client namespaces). No flag service is reached: the client finishes
// initialising at once and serves the JSON flag values that the company's flag dashboard holds,
// kept here in flags.json beside this assembly (a key and its JSON value each). A flag that the
// file lacks answers with the default its caller passes, as an offline client does; boolean,
// string and number flags always do (the app reads none). No flag value ever changes, unless a
// test's own call serves a JSON flag value (SetJsonFlag), as the SDK's test data source does.
using System;
using System.Threading.Tasks;
using LaunchDarkly.Sdk.Client.Interfaces;

namespace LaunchDarkly.Sdk.Client.Interfaces
{
    public sealed class FlagValueChangeEvent
    {
        public FlagValueChangeEvent(string key, LdValue oldValue, LdValue newValue)
        {
            Key = key;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string Key { get; }

        public LdValue OldValue { get; }

        public LdValue NewValue { get; }
    }

    public interface IFlagTracker
    {
        event EventHandler<FlagValueChangeEvent> FlagValueChanged;
    }
}

namespace LaunchDarkly.Sdk.Client
{
    public sealed class LdClient
    {
        private static readonly object Gate = new object();
        private static LdClient _instance;
        private static readonly System.Collections.Generic.Dictionary<string, LdValue> JsonFlags = new System.Collections.Generic.Dictionary<string, LdValue>();

        private LdClient(User user)
        {
            User = user;
        }

        /// <summary>The client made by the last InitAsync.</summary>
        public static LdClient Instance
        {
            get { lock (Gate) return _instance; }
        }

        public bool Initialized { get; private set; }

        /// <summary>True while the app asks for the client to stay offline; it never reaches a service either way.</summary>
        public bool Offline { get; private set; }

        /// <summary>The user flags are evaluated for.</summary>
        public User User { get; private set; }

        public IFlagTracker FlagTracker { get; } = new Tracker();

        public static Task<LdClient> InitAsync(string mobileKey, User user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            var client = new LdClient(user) { Initialized = true };
            lock (Gate)
            {
                _instance = client;
            }

            return Task.FromResult(client);
        }

        public Task<bool> IdentifyAsync(User user)
        {
            User = user ?? throw new ArgumentNullException(nameof(user));
            return Task.FromResult(true);
        }

        public Task SetOfflineAsync(bool value)
        {
            Offline = value;
            return Task.CompletedTask;
        }

        public bool BoolVariation(string key, bool defaultValue = false) => defaultValue;

        public string StringVariation(string key, string defaultValue) => defaultValue;

        public int IntVariation(string key, int defaultValue = 0) => defaultValue;

        public LdValue JsonVariation(string key, LdValue defaultValue)
        {
            lock (Gate)
            {
                if (JsonFlags.TryGetValue(key, out var value))
                    return value;
            }
            return DashboardFlags.Value.TryGetValue(key, out var served) ? LdValue.Parse(served.ToString()) : defaultValue;
        }

        // The flag values of flags.json, read once.
        private static readonly Lazy<Newtonsoft.Json.Linq.JObject> DashboardFlags = new Lazy<Newtonsoft.Json.Linq.JObject>(() =>
        {
            var path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(LdClient).Assembly.Location) ?? "", "flags.json");
            return System.IO.File.Exists(path) ? Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(path)) : new Newtonsoft.Json.Linq.JObject();
        });

        /// <summary>For a test's own call only: serves this value for the flag from now on; LdValue.Null serves the caller's default again.</summary>
        public static void SetJsonFlag(string key, LdValue value)
        {
            lock (Gate)
            {
                if (value.Equals(LdValue.Null))
                    JsonFlags.Remove(key);
                else
                    JsonFlags[key] = value;
            }
        }

        private sealed class Tracker : IFlagTracker
        {
            public event EventHandler<FlagValueChangeEvent> FlagValueChanged;
        }
    }
}
