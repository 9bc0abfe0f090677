/*
 * Session and user details returned at login. LoginUser holds the session, company and user
 * identity, the user status, and the session times. LoginUserFull adds user and rotate guids, the
 * logged-in user's own identity, the login type, session URLs and an optional company logo guid.
 */
using System;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Auth
{
    public class LoginUser
    {
        private UserStatus _userStatus;
        public string Username { get; set; }
        public Guid SessionGuid { get; set; }
        public int CompanyId { get; set; }
        public Guid CompanyGuid { get; set; }
        public string CompanyName { get; set; }
        public int UserId { get; set; }
        public string UserFirstName { get; set; }
        public string UserSurname { get; set; }
        public string UserEmail { get; set; }

        public UserStatus UserStatus
        {
            get => _userStatus;
            // Setting UserStatus also stores its numeric value in UserStatusInt, so
            // ForcePasswordReset stores 5. Setting UserStatusInt directly does not change
            // UserStatus.
            set
            {
                _userStatus = value;
                UserStatusInt = (short)_userStatus;
            }
        }

        public int UserStatusInt { get; set; }
        public bool SessionIsActive { get; set; }
        public DateTime TimeCreate { get; set; }
        public DateTime TimeExpire { get; set; }
    }

    public class LoginUserFull : LoginUser
    {
        public Guid UserGuid { get; set; }
        public Guid RotateGuid { get; set; }
        public int LoggedInUserId { get; set; }
        public string LoginType { get; set; }
        public string SessionHomeUrl { get; set; }
        public string SessionLogoutUrl { get; set; }
        public Guid? CompanyLogoGuid { get; set; }
        public string LoggedInFirstname { get; set; }
        public string LoggedInSurname { get; set; }
        public string LoggedInEmail { get; set; }
    }
}
