/*
 * Single sign-on settings. Url defaults to an empty string rather than null.
 */
namespace ValdaDor.Mobile.Services.Models.Auth
{
    public class SsoSettings
    {
        public bool UseSso { get; set; }
        public bool ForceSso { get; set; }
        public string Url { get; set; } = "";
    }
}
