/*
 * Plain data holder for a user's extra travel preferences, emergency and medical contacts and
 * friendly-hours settings, with no change notification.
 */
using Prism.Commands;
using Newtonsoft.Json;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile
{
    public class UserProfileAdditional
    {
        public int UserId { get; set; } = -1;
        /// <summary>
        /// Nullable char starting at 'A', so null appears only if it is assigned.
        /// </summary>
        public char? TravelSeating { get; set; } = 'A';
        public string TravelMeal { get; set; } = "";
        public string EmergencyContactName { get; set; } = "";
        public string EmergencyContactNumber { get; set; } = "";
        public string EmergencyContactEmail { get; set; } = "";
        public string DoctorsName { get; set; } = "";
        public string DoctorsNumber { get; set; } = "";
        public string TravelVip { get; set; } = "";
        public string VipComments { get; set; } = "";
        public string GeneralTravelerComments { get; set; } = "";
        /// <summary>
        /// FriendlyHoursStart and FriendlyHoursEnd are free strings; no time format or
        /// start-before-end rule is checked here.
        /// </summary>
        public string FriendlyHoursStart { get; set; } = "";
        public string FriendlyHoursEnd { get; set; } = "";
        /// <summary>
        /// Both friendly-hours channel flags are three-state and start null, unlike the non-null
        /// strings around them.
        /// </summary>
        private bool? _friendlyHoursEmail = null;
        public bool? FriendlyHoursEmail { get => _friendlyHoursEmail; set => _friendlyHoursEmail = value; }
        private bool? _friendlyHoursSms = null;
        public bool? FriendlyHoursSms { get => _friendlyHoursSms; set => _friendlyHoursSms = value; }
        public string MedicalAidNumber { get; set; } = "";
        public string MedicalAidName { get; set; } = "";
        public string DepartureAirport { get; set; } = "";
    }
}
