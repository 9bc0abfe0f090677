using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.PushNotifications;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.AppLink
{
    /// <summary>
    /// Where an app link, push notification or action button leads: the page path, the tab to
    /// select first, whether the page opens as a dialog, the query parameters the link accepts
    /// and the payload read from them. Properties and Payload start empty, never null.
    /// </summary>
    public class AppLinkDetails
    {
        public AppLinkType Type { get; set; }

        public string NavigationPath { get; set; } = "";

        public string TabToSelect { get; set; } = "";

        public bool IsDialog { get; set; }

        public List<AppLinkProperty> Properties { get; set; } = new List<AppLinkProperty>();

        public PushPayload Payload { get; set; } = new PushPayload();
    }
}
