/*
 * Reports errors, breadcrumbs and user details to Raygun, but only after Initialise has found a
 * Raygun key in the app settings. Initialise sets the shared _isEnabled flag and sets up the
 * static RaygunClient. Every other method checks that flag first and returns at once while it is
 * false, so calls made before Initialise, or with no key configured, are dropped.
 * SendRepositoryError and SendNavigationError build tags and custom data for their area and pass
 * them to the same RaygunClient.Current.Send that SendError calls directly.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Abstractions.PlatformServices;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;
using ValdaDor.Mobile.Platform.Services.AppSettings;
using ValdaDor.Shared.ServiceClient.Exceptions;
using Raygun4Xamarin.Forms;
using Xamarin.Essentials;

namespace ValdaDor.Mobile.Platform.Services.Logging
{
    public class LoggingService : ILoggingService
    {
        /// <summary>
        /// Set only by Initialise; until then every reporting method does nothing.
        /// </summary>
        private bool _isEnabled = false;
        
        public void Initialise()
        {
            
            var raygunKey = AppSettingsManager.Settings["AppSettings:Raygun:Key"];
            // A null or empty key disables reporting and skips all Raygun setup, so no later
            // method in this class touches RaygunClient.Current.
            if (string.IsNullOrEmpty(raygunKey))
            {
                _isEnabled = false;
                return;
            }
            
            _isEnabled = true;
            
            var settings = new RaygunSettings(raygunKey);
            settings.ApplicationVersion = VersionTracking.CurrentVersion;
            settings.LogLevel = LogLevel.Verbose;
            // Init creates the client that the following RaygunClient.Current calls use, so it
            // must come before them.
            RaygunClient.Init(settings);
            RaygunClient.Current.EnableCrashReporting();
            RaygunClient.Current.EnableRealUserMonitoring();
            RaygunClient.Current.EnableNetworkPerformanceMonitoring();
            
            // Starts with an anonymous user so reports sent before SetUser still carry a user
            // record; SetUser replaces it after login.
            RaygunClient.Current.User = new RaygunUserInfo("Anonymous")
            {
                IsAnonymous = true
            };
        }

        public void SetUser(CurrentLoggedInUser user)
        {
            if (!_isEnabled)
                return;
            
            RaygunClient.Current.User = new RaygunUserInfo(user.User.Id.ToString())
            {
                FirstName = user.User.FirstName,
                FullName = user.User.FullName,
                Email = user.User.EmailAddress,
                IsAnonymous = false
            };
            // Tags and CustomData are replaced with new collections rather than added to, so
            // calling SetUser for another user keeps none of the earlier user's values.
            RaygunClient.Current.Tags = new List<String>()
            {
                DeviceInfo.Platform.ToString(),
                DeviceInfo.Idiom.ToString(),
                DeviceInfo.DeviceType.ToString()
            };
            RaygunClient.Current.CustomData = new Dictionary<string, object>()
            {
                { "Company Id", user.Company.Id },
                { "Company Name", user.Company.Name },
                { "Is Sso Login", user.Sso.IsSsoLogin }
            };
        }

        public void SendError(Exception exception, List<string> tags = null,
            Dictionary<string, object> customData = null)
        {
            if (!_isEnabled)
            {
                return;
            }
            RaygunClient.Current.Send(exception, tags, customData);
        }

        /// <summary>
        /// Tags each report with "Repository" plus one tag naming the exception kind, and adds
        /// request details where that type carries them. The is-checks run top to bottom and the
        /// first match wins, so a derived exception type must stay above its base type. For
        /// example, an OAuthException gets the tags Repository and OAuthException with Url,
        /// HttpMethod, StatusCode and ReasonPhrase, but no RequestPayload.
        /// </summary>
        public void SendRepositoryError(Exception exception)
        {
            if (!_isEnabled)
            {
                return;
            }
            List<string> tags = new List<string>() { "Repository" };
            Dictionary<string, object> customData = new Dictionary<string, object>();
            if (exception is OAuthException oauthException)
            {
                customData.Add("Url", oauthException.Url);
                customData.Add("HttpMethod", oauthException.HttpMethod);
                customData.Add("StatusCode", oauthException.StatusCode);
                customData.Add("ReasonPhrase", oauthException.ReasonPhrase);
                tags.Add("OAuthException");
            }
            else if (exception is ClientException clientException)
            {
                customData.Add("Url", clientException.Url);
                customData.Add("HttpMethod", clientException.HttpMethod);
                customData.Add("RequestPayload", clientException.RequestPayload);
                customData.Add("StatusCode", clientException.StatusCode);
                customData.Add("ReasonPhrase", clientException.ReasonPhrase);
                tags.Add("ClientException");
            }
            else if (exception is ServerException serverException)
            {
                customData.Add("Url", serverException.Url);
                customData.Add("HttpMethod", serverException.HttpMethod);
                customData.Add("RequestPayload", serverException.RequestPayload);
                customData.Add("StatusCode", serverException.StatusCode);
                customData.Add("ReasonPhrase", serverException.ReasonPhrase);
                tags.Add("ServerException");
            }
            else if (exception is ServiceClientException serviceClientException)
            {
                customData.Add("ReasonPhrase", serviceClientException.ReasonPhrase);
                tags.Add("ServiceClientException");
            }
            else if (exception is ServerOfflineException)
            {
                customData.Add("ServerStatus", "Offline");
                tags.Add("ServerOfflineException");
            }
            else if (exception is ServiceTimeoutException)
            {
                // Only a tag is added here; the empty customData dictionary is still sent.
                tags.Add("ServiceTimeoutException");
            }
            else
            {
                // Any other exception type is still reported, tagged GeneralException with empty
                // custom data.
                tags.Add("GeneralException");
            }

            RaygunClient.Current.Send(exception, tags, customData);
        }

        public void SendNavigationError(Exception exception)
        {
            if (!_isEnabled)
            {
                return;
            }
            List<string> tags = new List<string>() { "Navigation" };
            RaygunClient.Current.Send(exception, tags, null);
        }

        public void AddActionBreadcrumb(string crumb)
        {
            if (!_isEnabled)
                return;
            // The "Interaction: " prefix separates these from page-view breadcrumbs, which use
            // "Page View: "; both are recorded as User-type Info breadcrumbs.
            RaygunClient.Current.RecordBreadcrumb("Interaction: " + crumb, RaygunBreadcrumbType.User,
                RaygunBreadcrumbLevel.Info);
        }

        public void AddPageViewBreadcrumb(string view, string viewModel)
        {
            if (!_isEnabled)
                return;
            // For example, view "HomePage" and viewModel "HomeViewModel" give "Page View: HomePage
            // HomeViewModel".
            RaygunClient.Current.RecordBreadcrumb("Page View: " + view + " " + viewModel,
                RaygunBreadcrumbType.User, RaygunBreadcrumbLevel.Info);
        }

        public void ClearBreadcrumbs()
        {
            if (!_isEnabled)
                return;
            RaygunClient.Current.ClearBreadcrumbs();
        }
    }
}
