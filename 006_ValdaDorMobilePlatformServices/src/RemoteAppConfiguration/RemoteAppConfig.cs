using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using LaunchDarkly.Sdk;
using User = LaunchDarkly.Sdk.User;
using LaunchDarkly.Sdk.Client;
using LaunchDarkly.Sdk.Client.Interfaces;
using Xamarin.Essentials;
using System.Linq;
using Newtonsoft.Json;
using ValdaDor.Mobile.Platform.Services.AppSettings;
using ValdaDor.Mobile.Platform.Services.Logging;

namespace ValdaDor.Mobile.Platform.Services.RemoteAppConfiguration
{
    /// <summary>
    /// Wraps one LaunchDarkly client and fans its flag-change events out to subscribers by key.
    /// Every getter reports failure through its Result rather than throwing, and sends any
    /// exception to the error log.
    /// </summary>
    internal class RemoteAppConfig : IRemoteAppConfig
    {
        /// <summary>
        /// Lauch Darkly Client
        /// </summary>
        private LdClient LdClient { get; set; }

        /// <summary>
        /// Key to connect to Launch Darkly
        /// </summary>
        private readonly string _environmentKey = AppSettingsManager.Settings["AppSettings:LaunchDarkly:ApiKey"];

        /// <summary>
        /// Callback delegates to invoke when config changes
        /// </summary>
        private List<ConfigChangedEvent> OnConfigChangedEvents { get; set; } = new List<ConfigChangedEvent>();

        /// <summary>
        /// Whether the connectivity and flag-change handlers are already attached
        /// </summary>
        private bool _clientChangesSetup;


        /// <summary>
        /// Setup callback for when the network connection status changes
        /// </summary>
        private void setupClientChanges()
        {
            // Initialise calls this on every login or identify, but the connectivity and
            // flag-change handlers are attached only once.
            if (_clientChangesSetup)
            {
                return;
            }
            _clientChangesSetup = true;

            Connectivity.ConnectivityChanged += async (sender, args) =>
            {

                // Connectivity can change before any client exists, so there is nothing to switch
                // yet.
                if (LdClient is null)
                {
                    return;
                }

                // Only full internet access brings the client back online. Any other access level,
                // including local or constrained, takes it offline.
                if (args.NetworkAccess == NetworkAccess.Internet)
                {
                    await LdClient.SetOfflineAsync(false);
                    return;
                }

                // This call is not awaited, so the handler can return before the offline switch
                // finishes.
                LdClient?.SetOfflineAsync(true);

            };

            // Setup call back for when a config changes
            LdClient.FlagTracker.FlagValueChanged += (sender, eventArgs) =>
            {

                // The matches are copied into a list first, so a handler can subscribe or
                // unsubscribe during the loop without breaking the enumeration.
                var eventHandlers = OnConfigChangedEvents.Where(x => x.Key == eventArgs.Key).ToList();
                foreach (var eventHandler in eventHandlers)
                {
                    eventHandler.Action?.Invoke(eventArgs);
                }
            };
        }


        /// <summary>
        /// Publish any issues to Raygun
        /// </summary>
        /// <param name="ex"></param>
        private void sendErrorReport(Exception ex)
        {
            // Errors are tagged "LaunchDarkly" so they can be filtered apart from other reports.
            LoggingManager.Current.SendError(ex, new List<string>()
            {
                "LaunchDarkly"
            }, null);
        }

        /// <summary>
        /// Get a feature flag config 
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        private Result<FeatureToggleConfig> getFeatureToggleConfigValue(LdValue flag)
        {
            // A flag that is absent, or whose default is LdValue.Null, serialises to the text
            // "null" rather than an empty string. Deserialising that text gives a null object,
            // which the second check catches.
            var value = flag.ToJsonString();
            
            if (string.IsNullOrEmpty(value))
            {
                // Both failure paths return a null config, so callers must check the success flag
                // before using the value.
                return new Result<FeatureToggleConfig>(false, false, null, "No configuration for key");
            }

            // Malformed JSON throws here. The public wrappers catch it and log it.
            var configuration = JsonConvert.DeserializeObject<FeatureToggleConfig>(value);
            if (configuration == null)
            {
                return new Result<FeatureToggleConfig>(false, false, null, "No configuration for key");
            }

            return new Result<FeatureToggleConfig>(true, false, configuration, "Retrieved Config");
        }

        /// <summary>
        /// Get a JSON config value for a feature flag
        /// </summary> 
        /// <param name="flag"></param>
        /// <typeparam name="TValue"></typeparam>
        /// <returns></returns>
        private Result<TValue> getJsonValueConfig<TValue>(LdValue flag) where TValue : class, new()
        {
            // A Null flag gives the text "null", which deserialises to null below.
            var value = flag.ToJsonString();
            if (string.IsNullOrEmpty(value))
            {
                return new Result<TValue>(false, false, null, "No configuration for key");
            }

            var configuration = JsonConvert.DeserializeObject<TValue>(value);
            if (configuration == null)
            {
                // Unlike the other failure paths, this one returns an empty new TValue(), not
                // null, while still reporting failure.
                return new Result<TValue>(false, false, new TValue(), "No configuration for key");
            }

            return new Result<TValue>(true, false, configuration, "Retrieved Config");
        }

        /// <summary>
        /// Initialise the client with an anonymous pre-login user
        /// </summary>
        /// <returns></returns>
        public async Task DefaultInitialise()
        {
            try
            {
                // This reuses a client already created elsewhere in the process, so a second
                // InitAsync is never attempted while one exists.
                if (LdClient.Instance != null)
                {
                    LdClient = LdClient.Instance;
                }

                if (!IsInitialised())
                {
                    // Unlike Initialise, this never calls setupClientChanges. Flag-change
                    // subscribers get nothing until a logged-in Initialise runs.
                    LdClient = await LdClient.InitAsync(_environmentKey, User.Builder("Pre-Login").Anonymous(true).Build());
                }
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
            }

        }

        /// <summary>
        /// Starts the client for the logged-in user, or switches an already running client over to
        /// that user. Here user.User and user.Company must be non-null. If one is null, the error
        /// is only logged and the client stays as it was.
        /// </summary>
        public async Task Initialise(CurrentLoggedInUser user)
        {
            try
            {

                if (LdClient.Instance != null)
                {
                    LdClient = LdClient.Instance;
                }

                if (!IsInitialised())
                {
                    // The display name is the first and last name joined by a space, e.g. "Ann"
                    // and "Lee" give "Ann Lee". The company id and name go out as custom
                    // attributes for flag targeting.
                    LdClient = await LdClient.InitAsync(_environmentKey, User.Builder(user.User.Id.ToString())
                        .Anonymous(false).Name(user.User.FirstName + " " + user.User.LastName)
                        .FirstName(user.User.FirstName).LastName(user.User.LastName)
                        .Email(user.User.EmailAddress).Custom("Company Id", user.Company.Id)
                        .Custom("Company Name", user.Company.Name)
                        .Build());

                    setupClientChanges();
                }
                else
                {
                    // The identify result is not checked, and the flag-change setup runs whether
                    // or not identify succeeded.
                    var isIdentified = await LdClient.IdentifyAsync(User.Builder(user.User.Id.ToString())
                        .Anonymous(false).Name(user.User.FirstName + " " + user.User.LastName)
                        .FirstName(user.User.FirstName).LastName(user.User.LastName)
                        .Email(user.User.EmailAddress).Custom("Company Id", user.Company.Id)
                        .Custom("Company Name", user.Company.Name)
                        .Build());

                    setupClientChanges();
                }
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
            }
        }

        public bool IsInitialised()
        {
            // False both when there is no client and when the client exists but has not finished
            // initialising.
            return LdClient?.Initialized == true;
        }


        public ResultPrimitive<bool> GetBooleanFeatureFlag(string key)
        {
            try
            {
                // Without a ready client, the failure result uses false, the same value as the
                // variation default, so callers must tell the two apart by the success flag.
                if (LdClient is null || !LdClient.Initialized)
                {
                    return new ResultPrimitive<bool>(false, false, false, "Failed to retrieve configuration");
                }

                var value = LdClient.BoolVariation(key, false);
                return new ResultPrimitive<bool>(true, false, value, "Retrieved Config");
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
                return new ResultPrimitive<bool>(false, false, false, "Failed to retrieve configuration");
            }
        }

        /// <summary>
        /// Get a bool config value for feature flags with returning boolean have issues
        /// </summary>
        /// <param name="flag">LdValue from a FeatureFlagValueChanged Event</param>
        /// <returns></returns>
        public ResultPrimitive<bool> GetBooleanFeatureFlag(LdValue flag)
        {
            try
            {
                // For use inside FlagValueChanged handlers, where the new value arrives as an
                // LdValue and no client lookup is needed.
                var value = flag.AsBool;
                return new ResultPrimitive<bool>(true, false, value, "Retrieved Config");
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
                return new ResultPrimitive<bool>(false, false, false, "Failed to retrieve configuration");
            }
        }

        /// <summary>
        /// String feature flag config
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public ResultString GetStringFeatureFlag(string key)
        {
            try
            {
                if (LdClient is null || !LdClient.Initialized)
                {
                    return new ResultString(false, false, "", "Failed to retrieve configuration");
                }
                // A missing key yields an empty string, yet the result still reports success.
                var value = LdClient.StringVariation(key, "");
                return new ResultString(true, false, value, "Retrieved Config");
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
                return new ResultString(false, false, "", "Failed to retrieve configuration");
            }
        }


        /// <summary>
        /// Get a string config value for feature flags with returning string have issues
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public ResultString GetStringFeatureFlag(LdValue flag)
        {
            try
            {
                var value = flag.AsString;
                return new ResultString(true, false, value, "Retrieved Config");
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
                return new ResultString(false, false, "", "Failed to retrieve configuration");
            }
        }

        /// <summary>
        /// Get an Int feature flag config
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public ResultPrimitive<int> GetIntFeatureFlag(string key)
        {
            try
            {
                if (LdClient is null || !LdClient.Initialized)
                {
                    // -1 is the failure marker for int flags. A flag whose real value is -1 looks
                    // the same apart from the success flag.
                    return new ResultPrimitive<int>(false, false, -1, "Failed to retrieve configuration");
                }
                // A missing or non-int flag yields -1, yet the result still reports success.
                var value = LdClient.IntVariation(key, -1);
                return new ResultPrimitive<int>(true, false, value, "Retrieved Config");
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
                return new ResultPrimitive<int>(false, false, -1, "Failed to retrieve configuration");
            }
        }

        /// <summary>
        /// Get a integer config value for feature flags with returning integer have issues
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public ResultPrimitive<int> GetIntFeatureFlag(LdValue flag)
        {
            try
            {
                var value = flag.AsInt;
                return new ResultPrimitive<int>(true, false, value, "Retrieved Config");
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
                return new ResultPrimitive<int>(false, false, -1, "Failed to retrieve configuration");
            }
        }


        /// <summary>
        /// Get a JSON feature flag config
        /// </summary>
        /// <param name="key"></param>
        /// <typeparam name="TValue"></typeparam>
        /// <returns></returns>
        public Result<TValue> GetJsonFeatureFlag<TValue>(string key) where TValue : class, new()
        {
            try
            {

                if (LdClient is null || !LdClient.Initialized)
                {
                    return new Result<TValue>(false, false, null, "Failed to retrieve configuration");
                }

                // LdValue.Null as the default sends a missing flag down the failure path inside
                // getJsonValueConfig.
                var flag = LdClient.JsonVariation(key, LdValue.Null);
                return getJsonValueConfig<TValue>(flag);
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
                return new Result<TValue>(false, false, null, "Failed to retrieve configuration");
            }

        }


        /// <summary>
        /// Get a JSON Config for a feature flag where the config returns an type object
        /// </summary>
        /// <param name="flag"></param>
        /// <typeparam name="TValue"></typeparam>
        /// <returns></returns>
        public Result<TValue> GetJsonFeatureFlag<TValue>(LdValue flag) where TValue : class, new()
        {
            try
            {
                return getJsonValueConfig<TValue>(flag);
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
                return new Result<TValue>(false, false, null, "Failed to retrieve configuration");
            }
        }

        /// <summary>
        /// Get a feature flag toggle config 
        /// </summary>
        /// <param name="key">config key</param>
        /// <returns></returns>
        public Result<FeatureToggleConfig> GetFeatureToggleConfig(string key)
        {
            try
            {
                if (LdClient is null || !LdClient.Initialized)
                {
                    return new Result<FeatureToggleConfig>(false, false, null, "Failed to retrieve configuration");
                }

                // LdValue.Null as the default sends a missing flag down the failure path of
                // getFeatureToggleConfigValue.
                var flag = LdClient.JsonVariation(key, LdValue.Null);
                return getFeatureToggleConfigValue(flag);
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
                return new Result<FeatureToggleConfig>(false, false, null, "Failed to retrieve configuration");
            }
        }

        /// <summary>
        /// Get feature toggle flag config 
        /// </summary>
        /// <param name="flag">flag value from FeatureFlagValueChanged config change event</param>
        /// <returns></returns>
        public Result<FeatureToggleConfig> GetFeatureToggleConfig(LdValue flag)
        {
            try
            {
                return getFeatureToggleConfigValue(flag);
            }
            catch (Exception ex)
            {
                sendErrorReport(ex);
                return new Result<FeatureToggleConfig>(false, false, null, "Failed to retrieve configuration");
            }
        }

        /// <summary>
        /// Handles Flag config change event
        /// </summary>
        /// <param name="changedEventHandler"></param>
        public void SubscribeKeyChangeHandler(ConfigChangedEvent changedEventHandler)
        {
            // Duplicates are not checked, so adding the same handler twice makes it fire twice.
            OnConfigChangedEvents.Add(changedEventHandler);
        }

        /// <summary>
        /// Handles Flag config change event in bulk
        /// </summary>
        /// <param name="changedEventHandlers"></param>
        public void SubscribeKeyChangeHandler(List<ConfigChangedEvent> changedEventHandlers)
        {
            OnConfigChangedEvents.AddRange(changedEventHandlers);
        }


        /// <summary>
        /// Release the handler with the given id
        /// </summary>
        /// <param name="id">unique handler id</param>
        public void UnsubscribeKeyChange(Guid id)
        {
            // This builds a new list rather than removing in place, so it drops every handler
            // sharing the id.
            OnConfigChangedEvents = OnConfigChangedEvents.Where(x => x.Id != id).ToList();
        }

        /// <summary>
        /// Release the handlers with the given ids in bulk
        /// </summary>
        /// <param name="ids"></param>
        public void UnsubscribeKeyChange(List<Guid> ids)
        {
            // Each handler is tested against every id, so the cost grows with handlers times ids.
            var eventHandlers = OnConfigChangedEvents.Where(x => ids.Any(i => i == x.Id)).ToList();
            foreach (var eventHandler in eventHandlers)
            {
                OnConfigChangedEvents.Remove(eventHandler);
            }
        }
    }
}
