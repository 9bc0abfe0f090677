// Stand-in for the sign-in rules of the central web service and the older mobile service: password
// and one-time PIN checks, sessions, registration and password changes.
using ValdaDor.Mobile.Services.Models.Auth;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.User;

namespace BackendServer
{
    /// <summary>
    /// Keeps at most one one-time PIN per email in store.Codes, valid for fifteen minutes, and
    /// issuing another replaces it. PasswordMatches accepts the stored password or that PIN, and
    /// Token, the central Login endpoint and UpdatePassword all rely on it. A PIN stays valid after
    /// Token signs in with it until it expires or UpdatePassword removes it. Token sets
    /// ForcePasswordReset for a reset PIN or a user without a password, and UpdatePassword clears
    /// the flag and drops the PIN only when the old password given was that PIN.
    /// </summary>
    public static class Auth
    {
        /// <summary>
        /// True for the user's password or a one-time PIN issued to the user (a PIN signs in once and
        /// then has to be replaced by a new password).
        /// </summary>
        public static bool PasswordMatches(Store store, SeedUser user, string password, out bool usedCode)
        {
            usedCode = false;
            if (string.IsNullOrEmpty(password)) return false;
            if (user.Password != null && user.Password == password) return true;
            if (store.Codes.TryGetValue(user.Profile.Email, out var code) && code.Code == password.Trim() && code.Expires > DateTime.UtcNow)
            {
                usedCode = true;
                return true;
            }
            return false;
        }

        public static OneTimeCode IssueCode(Store store, SeedUser user, bool forReset)
        {
            var code = new OneTimeCode { Code = store.NewCode(), User = user, Expires = DateTime.UtcNow.AddMinutes(15), ForReset = forReset };
            store.Codes[user.Profile.Email] = code;
            // No mail or SMS gateway stands behind this server: the message goes to its log.
            Console.WriteLine($"[outbox] one-time PIN for {user.Profile.Email} ({user.Profile.MobileNo}): {code.Code}");
            return code;
        }

        /// <summary>The older service's Login/token answer, or null when the credentials fail.</summary>
        public static Dictionary<string, object> Token(Store store, string username, string password, bool isOtpLogin)
        {
            var user = store.FindUser(username);
            if (user == null || !user.Profile.IsActive || !PasswordMatches(store, user, password, out var usedCode) || (isOtpLogin && !usedCode))
            {
                return null;
            }
            var session = store.OpenSession(user);
            // A PIN sent for a forgotten password, or to a user who has none yet, leads to choosing one.
            if (usedCode && (store.Codes[user.Profile.Email].ForReset || user.Password == null))
            {
                user.ForcePasswordReset = true;
            }
            var company = store.Company;
            var approver = store.UserById(user.ApproverIds.FirstOrDefault());
            return new Dictionary<string, object>
            {
                ["access_token"] = session.AccessToken,
                ["token_type"] = "bearer",
                ["expires_in"] = (int)(session.Expires - session.Created).TotalSeconds,
                [".issued"] = session.Created.ToString("r"),
                [".expires"] = session.Expires.ToString("r"),
                ["Success"] = "True",
                ["Message"] = "Signed in",
                ["SessionUID"] = session.Uid.ToString(),
                ["ForcePasswordReset"] = user.ForcePasswordReset ? "True" : "False",
                ["UserID"] = user.Id.ToString(),
                ["UserGuid"] = user.Guid.ToString(),
                ["UserFirstName"] = user.Profile.Firstname,
                ["UserLastName"] = user.Profile.Surname,
                ["UserEmail"] = user.Profile.Email,
                ["CompanyID"] = company.Id.ToString(),
                ["CompanyName"] = company.Name,
                ["CompanyUID"] = company.Guid.ToString(),
                ["TMCName"] = company.TmcName,
                ["TMCHelpdeskTelephone"] = company.TmcHelpdeskTelephone,
                ["TMCHelpdeskEmail"] = company.TmcHelpdeskEmail,
                ["ECCHelpdeskTelephone"] = company.EccHelpdeskTelephone,
                ["ECCHelpdeskTelephone2"] = company.EccHelpdeskTelephone2,
                ["ECCHelpdeskEmail"] = company.EccHelpdeskEmail,
                ["SuperUserName"] = approver?.FullName ?? "",
                ["SuperUserPhoneNumber"] = approver?.Profile.MobileNo ?? "",
                ["SuperUserEmail"] = approver?.Profile.Email ?? "",
                ["IsSarbLogin"] = false,
                ["SarbLogoutURL"] = ""
            };
        }

        public static LoginUserFull LoginUser(Store store, Session session)
        {
            var user = session.User;
            return new LoginUserFull
            {
                Username = user.Profile.Email,
                SessionGuid = session.Uid,
                CompanyId = store.Company.Id,
                CompanyGuid = store.Company.Guid,
                CompanyName = store.Company.Name,
                UserId = user.Id,
                UserFirstName = user.Profile.Firstname,
                UserSurname = user.Profile.Surname,
                UserEmail = user.Profile.Email,
                UserStatus = user.ForcePasswordReset ? UserStatus.ForcePasswordReset : UserStatus.None,
                SessionIsActive = session.Expires > DateTime.UtcNow,
                TimeCreate = session.Created,
                TimeExpire = session.Expires,
                UserGuid = user.Guid,
                RotateGuid = session.RotateGuid,
                LoggedInUserId = user.Id,
                LoginType = "Password",
                LoggedInFirstname = user.Profile.Firstname,
                LoggedInSurname = user.Profile.Surname,
                LoggedInEmail = user.Profile.Email
            };
        }

        /// <summary>
        /// Registration and the one-time PIN sign-in: finds the user by email or mobile number, or
        /// creates one when the email belongs to the company's domain, and sends a PIN. The answer
        /// carries the email address the PIN signs in with.
        /// </summary>
        public static IResult Register(Store store, Register register)
        {
            var byEmail = !string.IsNullOrWhiteSpace(register.EmailAddress);
            var mobile = (register.MobileDialCode ?? "") + (register.MobileTel ?? "");
            if (!byEmail && string.IsNullOrWhiteSpace(register.MobileTel))
            {
                return Http.Error(400, "Give an email address or a mobile number.", "EmailAddress");
            }
            var user = store.FindUser(byEmail ? register.EmailAddress : mobile);
            if (user == null)
            {
                var email = register.EmailAddress?.Trim() ?? "";
                if (!byEmail || !email.EndsWith("@" + store.Company.EmailDomain, StringComparison.OrdinalIgnoreCase))
                {
                    return Http.Error(400, byEmail ? "This email address does not belong to a registered company." : "No account uses this mobile number.", byEmail ? "EmailAddress" : "MobileTel");
                }
                user = CreateUser(store, email);
            }
            IssueCode(store, user, forReset: false);
            return Http.Json(new Register
            {
                EmailAddress = user.Profile.Email,
                MobileCountryCode = user.Profile.MobileCountryCode,
                MobileDialCode = user.Profile.MobileDialCode,
                MobileTel = user.Profile.MobileTel
            });
        }

        private static SeedUser CreateUser(Store store, string email)
        {
            var id = store.NextId();
            var name = email.Split('@')[0];
            var unit = store.Company.BusinessUnits[0];
            var policy = store.Company.PolicyGroups.First(p => p.IsDefault);
            var user = new SeedUser
            {
                Guid = Guid.NewGuid(),
                ApproverIds = store.Users.Where(u => u.UserTypes.Contains((int)UserTypes.Approver)).Select(u => u.Id).Take(1).ToList(),
                Profile = new UserProfile
                {
                    UserId = id,
                    Firstname = char.ToUpperInvariant(name[0]) + name.Substring(1),
                    Surname = "",
                    Email = email,
                    CountryCode = store.Company.CountryCode,
                    IsActive = true,
                    PolicyGroupId = policy.Id,
                    PolicyGroupName = policy.Name
                },
                Additional = new UserProfileAdditional { UserId = id },
                Company = new UserProfileCompany { UserCompanyId = id, UserId = id, CompanyId = store.Company.Id, CompanyName = store.Company.Name, IsActive = true, BUnitId = unit.Id, BUnitName = unit.Name, TravelType = "Business" }
            };
            store.Users.Add(user);
            return user;
        }

        public static IResult UpdatePassword(Store store, SeedUser user, UpdatePassword update)
        {
            if (!PasswordMatches(store, user, update.OldPassword, out var usedCode))
            {
                return Http.Error(400, "The current password is not correct.", "OldPassword");
            }
            var rules = store.Company.PasswordRules;
            var password = update.NewPassword ?? "";
            if (rules.ValidateMinLength && password.Length < rules.MinLength)
            {
                return Http.Error(400, $"The password needs at least {rules.MinLength} characters.", "NewPassword");
            }
            if (rules.ValidateMaxLength && password.Length > rules.MaxLength)
            {
                return Http.Error(400, $"The password may have at most {rules.MaxLength} characters.", "NewPassword");
            }
            if (rules.EnforceComplexPassword && !(password.Any(char.IsUpper) && password.Any(char.IsLower) && password.Any(char.IsDigit) && password.Any(c => !char.IsLetterOrDigit(c))))
            {
                return Http.Error(400, "The password needs upper and lower case letters, a digit and a symbol.", "NewPassword");
            }
            if (password == update.OldPassword)
            {
                return Http.Error(400, "The new password must differ from the old one.", "NewPassword");
            }
            user.Password = password;
            user.ForcePasswordReset = false;
            if (usedCode) store.Codes.Remove(user.Profile.Email);
            return Results.Ok();
        }
    }
}
