/*
 * Request bodies for dashboard statistics and for login; the login request's SARB flag and logout
 * URL default to false and empty when not set.
 */
namespace ValdaDor.Mobile.Models.Old.Models.Outbound.Login
{
    public class DashboardStatisticsRequestModel
    {
        public string Token { get; set; }
        public int? CompanyID { get; set; }
        public int? UserID { get; set; }
    }

    public class UserLoginRequestModel
    {
        public string GrantType { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool? IsOtpLogin { get; set; }
        public string Platform { get; set; }
        public string AppVersion { get; set; }
        public bool? IsSarbLogin { get; set; } = false;
        public string SarbLogoutUrl { get; set; } = string.Empty;
    }
}
