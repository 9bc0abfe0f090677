/*
 * Holds a user's extra travel and contact preferences as plain settable properties keyed by
 * UserId, with no behaviour.
 */
namespace ValdaDor.Mobile.Services.Models.User
{
    public class UserProfileAdditional
    {
        public int UserId { get; set; }
        /// <summary>
        /// A single nullable character, so null means no seating choice is stored.
        /// </summary>
        public char? TravelSeating { get; set; }
        public string TravelMeal { get; set; }
        public string EmergencyContactName { get; set; }
        public string EmergencyContactNumber { get; set; }
        public string EmergencyContactEmail { get; set; }
        public string DoctorsName { get; set; }
        public string DoctorsNumber { get; set; }
        public string TravelVip { get; set; }
        public string VipComments { get; set; }
        public string GeneralTravelerComments { get; set; }
        /// <summary>
        /// The friendly-hours start and end are plain strings, so no time format is enforced here,
        /// and the email and SMS flags below are nullable.
        /// </summary>
        public string FriendlyHoursStart { get; set; }
        public string FriendlyHoursEnd { get; set; }
        public bool? FriendlyHoursEmail { get; set; }
        public bool? FriendlyHoursSms { get; set; }
        public string MedicalAidNumber { get; set; }
        public string MedicalAidName { get; set; }
        public string DepartureAirport { get; set; }
    }
}
