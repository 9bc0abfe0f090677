/*
 * Checks that AuthMapper builds the logged-in user from a login response, and maps app-version
 * data only when it is complete. The login fixture holds every field as a string. The tests show
 * which strings are parsed into GUIDs, numbers, booleans and dates, and which bad inputs come back
 * as a failed result rather than an exception.
 */
using System;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Login;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Services.Models.Login;
using Xunit;

namespace ValdaDor.Mobile.Tests.Repository
{
    public class AuthMapperTests
    {
        /// <summary>
        /// Returns a new instance on each call, so a test that changes a field, such as setting
        /// SessionUID to null, cannot affect the other tests.
        /// </summary>
        private static UserLoginResponseModel loginResponse() => new UserLoginResponseModel
        {
            access_token = "token-1",
            token_type = "bearer",
            expires_in = 3600,
            IssuedDate = "2026-01-05T08:00:00+00:00",
            ExpiryDate = "2026-01-05T09:00:00+00:00",
            SessionUID = "7d7a3c4e-2f0b-4d55-9d1e-6a0f8f7c1a11",
            ForcePasswordReset = "False",
            UserID = "42",
            UserGuid = "0b2d9f51-0f6e-4c3c-a3a4-3c1f2b6f8e22",
            UserFirstName = "Lindiwe",
            UserLastName = "Mokoena",
            CompanyID = "7",
            CompanyName = "Valda Test Co",
            CompanyUID = "4a5b6c7d-1111-2222-3333-444455556666",
            ECCHelpdeskEmail = "help@valda.test",
            ECCHelpdeskTelephone = "011 555 0100",
            TMCName = "Valda Travel"
        };

        [Fact]
        public void Login_response_becomes_the_logged_in_user_with_token_user_and_company()
        {
            // The string fields are parsed into typed values: SessionUID becomes a Guid, UserID
            // and CompanyID become ints, "False" becomes false and ExpiryDate becomes a
            // DateTimeOffset on the access token.
            var result = AuthMapper.UserLoginResponseModelToSuccess(loginResponse());

            Assert.True(result.IsSuccess);
            var user = result.CurrentLoggedInUser;
            Assert.Equal(Guid.Parse("7d7a3c4e-2f0b-4d55-9d1e-6a0f8f7c1a11"), user.SessionUid);
            Assert.Equal(3600, user.ExpiresIn);
            Assert.False(user.ForcePasswordReset);
            Assert.Equal("token-1", user.AccessToken.Token);
            Assert.Equal(DateTimeOffset.Parse("2026-01-05T09:00:00+00:00"), user.AccessToken.ExpiryDate);
            Assert.Equal(42, user.User.Id);
            // FullName is the first and last names joined by a single space.
            Assert.Equal("Lindiwe Mokoena", user.User.FullName);
            Assert.Equal(7, user.Company.Id);
            Assert.Equal("Valda Test Co", user.Company.Name);
            Assert.Equal("help@valda.test", user.HelpDesk.EccHelpdeskEmail);
            Assert.Equal("011 555 0100", user.HelpDesk.EccHelpdeskTelephone);
        }

        [Fact]
        public void Login_response_missing_or_malformed_is_not_a_logged_in_user()
        {
            // A null response is reported as a failed result, but a response with a null
            // SessionUID is expected to throw FormatException out of the mapper.
            Assert.True(AuthMapper.UserLoginResponseModelToSuccess(null).HasFailed);

            var bad = loginResponse();
            bad.SessionUID = null;
            Assert.Throws<FormatException>(() => AuthMapper.UserLoginResponseModelToSuccess(bad));
        }

        [Fact]
        public void App_versions_map_only_when_all_four_are_present()
        {
            // All four version strings are required: once CurrentIos is emptied the same object
            // fails, and a RefreshToken with no version data fails too.
            var versions = new MobileAppVersion { MinimumAndroid = "1.0", MinimumIos = "1.1", CurrentAndroid = "2.0", CurrentIos = "2.1" };
            var ok = AuthMapper.MobileAppVersionToSuccess(versions);
            Assert.True(ok.IsSuccess);
            Assert.Equal("1.0", ok.Data.MinimumAndroid);
            Assert.Equal("2.1", ok.Data.CurrentIos);

            versions.CurrentIos = "";
            Assert.True(AuthMapper.MobileAppVersionToSuccess(versions).HasFailed);
            Assert.True(AuthMapper.RefreshTokenAndAppVersionToSuccess(new RefreshToken()).HasFailed);
        }
    }
}
