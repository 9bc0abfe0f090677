/*
 * Checks that MyProfileMapper copies a user profile and a list of addresses into platform models.
 * Along the way it strips spaces from phone fields, turns missing text into empty strings and
 * gives each address a single map pin.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Repository.Mappers;
using Xunit;
using Wire = ValdaDor.Mobile.Services.Models.User;

namespace ValdaDor.Mobile.Tests.Repository
{
    public class MyProfileMapperTests
    {
        [Fact]
        public void Profile_numbers_lose_their_spaces_and_missing_text_becomes_empty()
        {
            var result = MyProfileMapper.UserProfileToSuccess(new Wire.UserProfile
            {
                UserId = 42, Title = "Ms", Firstname = "Lindiwe", Surname = "Mokoena", Gender = 'F',
                MobileDialCode = "+27 ", MobileNo = "082 555 0101", WorkTel = "011 555 0100",
                Email = "lindiwe@valda.test", NickName = null, ApprovalLimit = 5000m, IsActive = true
            });

            Assert.True(result.IsSuccess);
            var profile = result.Data;
            Assert.Equal(42, profile.UserId);
            Assert.Equal('F', profile.Gender);
            // Spaces are removed anywhere in the phone fields, including the trailing one on the
            // dial code and the inner ones in the mobile and work numbers.
            Assert.Equal("+27", profile.MobileDialCode);
            Assert.Equal("0825550101", profile.MobileNo);
            Assert.Equal("0115550100", profile.WorkTel);
            // A null NickName becomes an empty string, and a null profile fails.
            Assert.Equal("", profile.NickName);
            Assert.Equal(5000m, profile.ApprovalLimit);
            Assert.True(profile.IsActive);
            Assert.True(MyProfileMapper.UserProfileToSuccess(null).HasFailed);
        }

        [Fact]
        public void Addresses_join_their_lines_and_get_one_pin()
        {
            var result = MyProfileMapper.UserAddressListToSuccess(new List<Wire.UserAddress>
            {
                new Wire.UserAddress
                {
                    Id = 3, Type = " HOME ", TypeDesc = "Home", Address1 = "1 Main Rd", Address2 = null, Address3 = "Unit 4",
                    City = "Cape Town", Latitude = -33.9, Longitude = 18.4, CompanyId = null
                }
            });

            var address = Assert.Single(result.Data);
            Assert.Equal("1 Main Rd Unit 4", address.FullAddress);
            Assert.Equal("HOME", address.Type);
            Assert.Equal(-1, address.CompanyId);
            // The single pin takes TypeDesc as its label and carries the coordinates as strings.
            var pin = Assert.Single(address.Pins);
            Assert.Equal("Home", pin.Label);
            Assert.Equal("-33.9", pin.Latitude);
            Assert.Equal("18.4", pin.Longitude);
        }
    }
}
