/*
 * Contract for remote feature flags built on LaunchDarkly values: initialise with or without a
 * user, read flags as Result values, and subscribe or unsubscribe change handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LaunchDarkly.Sdk;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Models.PlatformModels.RemoteConfiguration;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.PlatformServices
{
    /// <summary>
    /// Remote feature flags: initialisation per user, flag reads and change subscriptions.
    /// </summary>
    public interface IRemoteAppConfig
    {
        Task DefaultInitialise();
        Task Initialise(CurrentLoggedInUser user);
        /// <summary>
        /// TValue must be a class with a parameterless constructor.
        /// </summary>
        Result<TValue> GetJsonFeatureFlag<TValue>(string key) where TValue : class, new();
        Result<FeatureToggleConfig> GetFeatureToggleConfig(string key);
        Result<FeatureToggleConfig> GetFeatureToggleConfig(LdValue flag);
        void SubscribeKeyChangeHandler(List<ConfigChangedEvent> changedEventHandlers);
        /// <summary>
        /// Unsubscribing goes by a single Guid id, while subscribing takes a list of
        /// ConfigChangedEvent handlers.
        /// </summary>
        void UnsubscribeKeyChange(Guid id);
    }
}
