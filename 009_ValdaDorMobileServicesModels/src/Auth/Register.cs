/*
 * Registration request: an email address and a mobile number split into country code, dial code
 * and number.
 */
namespace ValdaDor.Mobile.Services.Models.Auth
{
    public class Register
    {
        public string EmailAddress { get; set; }
        public string MobileCountryCode { get; set; }
        public string MobileDialCode { get; set; }
        public string MobileTel { get; set; }
    }
}
