/*
 * Shared models for the error body from a failed login and for the contact subset built from a
 * login response.
 */
using Newtonsoft.Json;

namespace ValdaDor.Mobile.Models.Old.Models
{
    public class LoginExceptionModel
    {
        /// <summary>
        /// Newtonsoft maps the lowercase keys "error" and "error_description" onto these PascalCase
        /// properties.
        /// </summary>
        [JsonProperty("error")] 
        public string ErrorType { get; set; }

        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }
    }

    public class TMCContactDetails
    {
        public string TMCName { get; set; }
        public string TMCHelpdeskTelephone { get; set; }
        public string TMCHelpdeskEmail { get; set; }
        public string ECCHelpdeskTelephone { get; set; }
        public string ECCHelpdeskEmail { get; set; }
        public string SuperUserName { get; set; }
        public string SuperUserPhoneNumber { get; set; }
        public string SuperUserEmail { get; set; }
    }
}
