using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Repository.Mappers;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Shared;
using Xunit;
using PlatformAgeType = ValdaDor.Mobile.Platform.Models.Enums.Flight.TravellerAgeType;
using WireCabin = ValdaDor.Mobile.Services.Models.Travel.Cart.Air.Cabin;
using WireSession = ValdaDor.Mobile.Services.Models.Travel.Session.TravelSession;

namespace ValdaDor.Mobile.Tests.Repository
{
    public class TravelMapperTests
    {
        [Fact]
        public void Cabins_show_their_description()
        {
            // The second cabin checks that a null description becomes an empty string.
            var result = TravelMapper.CabinListToSuccess(new List<WireCabin>
            {
                new WireCabin { Id = 1, Description = "Economy" },
                new WireCabin { Id = 3, Description = null }
            });

            Assert.True(result.IsSuccess);
            Assert.Equal(1, result.Data[0].Id);
            Assert.Equal("Economy", result.Data[0].DisplayValue);
            Assert.Equal("", result.Data[1].Description);
            // A null cabin list fails. It does not map to an empty list.
            Assert.True(TravelMapper.CabinListToSuccess(null).HasFailed);
        }

        [Fact]
        public void Travellers_become_picker_values_with_their_age_category()
        {
            // The display value is first and last name with one space between. The second display
            // value is the email, and the third is the policy group name.
            var result = TravelMapper.TravellerListToSuccess(new List<Traveller>
            {
                new Traveller { Id = 5, FirstName = "Thabo", LastName = "Nkosi", EmailAddress = "thabo@valda.test",
                    PolicyGroupId = 2, PolicyGroupName = "Staff", AgeCategory = TravellerAgeType.Child }
            });

            var traveller = Assert.Single(result.Data);
            Assert.Equal(5, traveller.Id);
            Assert.Equal("Thabo Nkosi", traveller.DisplayValue);
            Assert.Equal("thabo@valda.test", traveller.SecondDisplayValue);
            Assert.Equal("Staff", traveller.ThirdDisplayValue);
            // The wire age category maps to the platform value with the same name.
            Assert.Equal(PlatformAgeType.Child, traveller.AgeCategory);
        }

        [Fact]
        public void Travel_session_maps_only_a_successful_outcome()
        {
            var uid = Guid.NewGuid();
            // A null PCC must map to an empty string.
            var outcome = new RequestOutcome<WireSession>
            {
                Type = OutcomeType.Success,
                Data = new WireSession { Id = 11, Uid = uid, CurrencyCode = "ZAR", TaxRate = 15m, Pcc = null }
            };

            var ok = TravelMapper.TravelSessionToSuccess(outcome);
            Assert.True(ok.IsSuccess);
            Assert.Equal(11, ok.Data.Id);
            Assert.Equal(uid, ok.Data.Uid);
            Assert.Equal("ZAR", ok.Data.CurrencyCode);
            Assert.Equal(15m, ok.Data.TaxRate);
            Assert.Equal("", ok.Data.Pcc);

            // The same data with an Error outcome must fail with null Data. The payload is used
            // only when the outcome is Success.
            outcome.Type = OutcomeType.Error;
            var failed = TravelMapper.TravelSessionToSuccess(outcome);
            Assert.True(failed.HasFailed);
            Assert.Null(failed.Data);
        }
    }
}
