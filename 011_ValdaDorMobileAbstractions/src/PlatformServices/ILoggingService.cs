/*
 * Contract for error and breadcrumb reporting, where SetUser ties reports to a CurrentLoggedInUser
 * and SendError takes optional tags and custom data.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld;

namespace ValdaDor.Mobile.Abstractions.PlatformServices
{
    /// <summary>
    /// Error reporting and breadcrumbs for crash diagnostics.
    /// </summary>
    public interface ILoggingService
    {
        void Initialise();
        void SetUser(CurrentLoggedInUser user);
        /// <summary>
        /// Both extras default to null, so callers may send just the exception.
        /// </summary>
        void SendError(Exception exception, List<string> tags = null, Dictionary<string, object> customData = null);
        void SendRepositoryError(Exception exception);
        void SendNavigationError(Exception exception);
        void AddActionBreadcrumb(string crumb);
        void AddPageViewBreadcrumb(string view, string viewModel);
    }
}
