namespace ValdaDor.Mobile.Services.Models.User
{
    /// <summary>
    /// The user's company profile as the service returns it.
    /// </summary>
    public class UserCompanyProfile
    {
        public UserProfileCompany UserCompany { get; set; }
    }
}
