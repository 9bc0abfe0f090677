/*
 * Shapes the JSON bodies returned for dashboard counts and for login, with Newtonsoft attributes
 * mapping keys that are not valid C# identifiers. After login, TMCContactDetails() lifts the
 * helpdesk and super-user fields out of the response into a separate TMCContactDetails object, so
 * that subset can be passed on alone.
 */
using Newtonsoft.Json;

namespace ValdaDor.Mobile.Models.Old.Models.Inbound.Login
{
    /// <summary>
    /// Every member is nullable, so a key missing from the response deserialises to null rather
    /// than zero or false.
    /// </summary>
    public class DashboardStatisticsResponseModel
    {
        public int? UpcomingTrips { get; set; }
        public int? PendingTrips { get; set; }
        public int? ErrorTrips { get; set; }
        public int? WaitingApproval { get; set; }
        public int? AddressCount { get; set; }
        public int? PassportCount { get; set; }
        public int? DriversCount { get; set; }
        public int? LoyaltyCount { get; set; }
        public int? CarCount { get; set; }
        public int? VisaCount { get; set; }
        public int? ForexAdvanceCount { get; set; }
        public int? TripExpenseCount { get; set; }
        public int? GeneralExpenseCount { get; set; }
        public int? VaccinationCount { get; set; }
        public int? GautrainCount { get; set; }
        public bool? PassportWarning { get; set; }
        public bool? PassportExpired { get; set; }
        public int? UserBehaviorAverage { get; set; }
        public bool? UserBehaviorHappyFace { get; set; }
        public bool? UserBehaviorShow { get; set; }
        public string PopiLinkWording { get; set; }
        public string PopiLinkURL { get; set; }
        public string PopiMobileMessage { get; set; }
        public bool? AllowStoredCardInPocket { get; set; }
        public int? NotificationCount { get; set; }
        public string CanUseBookings { get; set; }
    }

    public class UserLoginResponseModel
    {
        public string access_token { get; set; }
        /// <summary>
        /// Newtonsoft maps the dot-prefixed JSON keys ".expires" and ".issued" onto these
        /// properties; both are kept as raw strings with no date parsing here.
        /// </summary>
        [JsonProperty(".expires")]
        public string ExpiryDate { get; set; }
        [JsonProperty(".issued")]
        public string IssuedDate { get; set; }
        public string token_type { get; set; }
        public int? expires_in { get; set; }
        /// <summary>
        /// Success, ForcePasswordReset and the IDs are typed as string, not bool or int, so any
        /// check on them must work on the text.
        /// </summary>
        public string Success { get; set; }
        public string Message { get; set; }
        public string SessionUID { get; set; }
        public string ForcePasswordReset { get; set; }
        public string UserID { get; set; }
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        public string CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string CompanyUID { get; set; }
        public string TMCName { get; set; }
        public string TMCHelpdeskTelephone { get; set; }
        public string TMCHelpdeskEmail { get; set; }
        public string ECCHelpdeskTelephone { get; set; }
        public string ECCHelpdeskTelephone2 { get; set; }
        public string ECCHelpdeskEmail { get; set; }
        public string SuperUserName { get; set; }
        public string SuperUserPhoneNumber { get; set; }
        public string SuperUserEmail { get; set; }
        public string UserGuid { get; set; }

        /// <summary>
        /// Builds a new object on every call by copying eight contact fields; ECCHelpdeskTelephone2
        /// is not carried because TMCContactDetails has no member for it.
        /// </summary>
        public TMCContactDetails TMCContactDetails()
        {
            return new TMCContactDetails
            {
                TMCName = TMCName,
                TMCHelpdeskEmail = TMCHelpdeskEmail,
                TMCHelpdeskTelephone = TMCHelpdeskTelephone,
                ECCHelpdeskEmail = ECCHelpdeskEmail,
                ECCHelpdeskTelephone = ECCHelpdeskTelephone,
                SuperUserEmail = SuperUserEmail,
                SuperUserName = SuperUserName,
                SuperUserPhoneNumber = SuperUserPhoneNumber
            };
        }
        /// <summary>
        /// These three start as false or empty, so they hold a defined value when the JSON omits
        /// their keys.
        /// </summary>
        public bool? IsSarbLogin { get; set; } = false;
        public string SarbLogoutURL { get; set; } = string.Empty;
        public string UserEmail { get; set; } = string.Empty;
    }
}
