/*
 * Groups a session, a company, a user and a required action into one object. All four are taken
 * through the only constructor. Each one can be replaced later through its setter.
 */
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Auth.Login
{
    public class CurrentLoggedInUser
    {
        /// <summary>
        /// The constructor stores each argument as given, with no checks, so a null argument stays
        /// null.
        /// </summary>
        public CurrentLoggedInUser(Session type, Company company, User user, UserStatus requiredAction)
        {
            Type = type;
            Company = company;
            User = user;
            RequiredAction = requiredAction;
        }

        public Session Type { get; set; }
        public Company Company { get; set; }
        public User User { get; set; }
        public UserStatus RequiredAction { get; set; }
    }
}
