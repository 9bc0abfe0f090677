/*
 * Plain data holders for help-desk contacts, single sign-on state, a super user's contact details
 * and the signed-in user, with no change notification.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld
{
    public class HelpDesk
    {
        public string TmcName { get; set; } = "";

        public string TmcHelpdeskTelephone { get; set; } = "";

        public string TmcHelpdeskEmail { get; set; } = "";

        public string EccHelpdeskTelephone { get; set; } = "";

        public string EccHelpdeskTelephone2 { get; set; } = "";

        public string EccHelpdeskEmail { get; set; } = "";
    }

    public class Sso
    {
        public bool IsSsoLogin { get; set; } = false;

        public string LogoutUrl { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to DateTime.Now, the local time when the object is created, until a real login
        /// time is assigned.
        /// </summary>
        public DateTime LastLoginTime { get; set; } = DateTime.Now;

        public bool ForceExpiry { get; set; }
    }

    public class SuperUser
    {
        public string Name { get; set; } = "";

        public string PhoneNumber { get; set; } = "";

        public string Email { get; set; } = "";
    }

    public class User
    {
        public int Id { get; set; } = -1;

        /// <summary>
        /// A fresh Guid per instance unless overwritten, so an unfilled User never has an empty
        /// Guid.
        /// </summary>
        public Guid UserGuid { get; set; } = Guid.NewGuid();

        public string EmailAddress { get; set; } = "";

        public string FirstName { get; set; } = "";

        public string LastName { get; set; } = "";

        public string FullName { get; set; } = "";
    }
}
