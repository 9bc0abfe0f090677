/*
 * Gathers everything held for a signed-in user: the access token, session times and flags, and the
 * user, company, help desk, super user and single sign-on details. Each nested reference property
 * starts with a new instance, so it is not null unless someone assigns null. The session times
 * come from the device's local clock when the object is built.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld
{
    public class CurrentLoggedInUser
    {
        public AccessToken AccessToken { get; set; } = new AccessToken();
        public DateTime SessionCreated { get; set; } = DateTime.Now;
        /// <summary>
        /// The default is six hours after construction; for example, an object built at 09:00 local
        /// time expires at 15:00. ExpiresIn is not derived from this value.
        /// </summary>
        public DateTime SessionExpiry { get; set; } = DateTime.Now.AddHours(6);
        public int ExpiresIn { get; set; }
        public Guid SessionUid { get; set; }
        public bool ForcePasswordReset { get; set; }
        public bool RegisteredForPushNotifications { get; set; }
        public int DeviceRegistrationId { get; set; }
        public User User { get; set; } = new User();
        public Company Company { get; set; } = new Company();
        public HelpDesk HelpDesk { get; set; } = new HelpDesk();
        public SuperUser SuperUser { get; set; } = new SuperUser();
        public Sso Sso { get; set; } = new Sso();
    }
}
