using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.AppLink
{
    /// <summary>
    /// A query parameter an app link accepts: Name is the key in the link, PayloadPropertyType
    /// the payload field its value fills, and Required whether the link is refused without it.
    /// </summary>
    public class AppLinkProperty
    {
        public string Name { get; set; } = "";

        public AppLinkPayloadPropertyType PayloadPropertyType { get; set; }

        public bool Required { get; set; }
    }
}
