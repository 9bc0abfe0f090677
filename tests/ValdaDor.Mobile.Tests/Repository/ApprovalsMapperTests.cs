/*
 * Checks how ApprovalsMapper turns a list of approval response models into a success result
 * holding three lists: superuser, travel and non-travel approvals. It covers where each item is
 * routed, which fields are copied or joined, the defaults used when response fields are missing,
 * and how a null list differs from an empty one.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Approvals_Trips;
using ValdaDor.Mobile.Repository.Mappers;
using Xunit;

namespace ValdaDor.Mobile.Tests.Repository
{
    public class ApprovalsMapperTests
    {
        [Fact]
        public void Approvals_are_grouped_superuser_first_then_travel_or_not()
        {
            // Item 3 is both travel and superuser but lands only in SuperApprovals, so the
            // superuser flag wins over IsTravel. Item 4 sets neither flag and joins item 2 in the
            // non-travel list, with input order kept.
            var response = new List<ApprovalListResponseModel>
            {
                new ApprovalListResponseModel { approval_id = 1, IsTravel = true },
                new ApprovalListResponseModel { approval_id = 2, IsTravel = false },
                new ApprovalListResponseModel { approval_id = 3, IsTravel = true, IsSuperuser = true },
                new ApprovalListResponseModel { approval_id = 4 }
            };

            var groups = ApprovalsMapper.ApprovalListResponseModelListToSuccess(response).Data;

            Assert.Equal(new[] { 1 }, groups.TravelApprovals.ConvertAll(a => a.ApprovalId));
            Assert.Equal(new[] { 2, 4 }, groups.NonTravelApprovals.ConvertAll(a => a.ApprovalId));
            Assert.Equal(new[] { 3 }, groups.SuperApprovals.ConvertAll(a => a.ApprovalId));
        }

        [Fact]
        public void Approval_fields_are_copied_and_gaps_get_defaults()
        {
            // The second item leaves everything except IsTravel unset, to expose the defaults.
            var cartGuid = Guid.NewGuid();
            var response = new List<ApprovalListResponseModel>
            {
                new ApprovalListResponseModel
                {
                    approval_id = 9, cart_CartID = 77, cart_Guid = cartGuid, cart_TripRef = "TR-77", cadd_TripName = "Cape Town",
                    ApprovalURL = "http://127.0.0.1:5080/approve/9", IsTravel = true,
                    Travellers = new List<Traveller> { new Traveller { TravellerName = "A. Dube" }, new Traveller { TravellerName = "B. Naidoo" } }
                },
                new ApprovalListResponseModel { IsTravel = true }
            };

            var travel = ApprovalsMapper.ApprovalListResponseModelListToSuccess(response).Data.TravelApprovals;

            Assert.Equal(77, travel[0].CartId);
            Assert.Equal(cartGuid, travel[0].CartGuid);
            Assert.Equal("TR-77", travel[0].TripReference);
            // Traveller names are joined with a comma and a space, while the Travellers list
            // itself keeps both entries.
            Assert.Equal("A. Dube, B. Naidoo", travel[0].ApproveTravellers);
            Assert.Equal(2, travel[0].Travellers.Count);
            // A missing approval id and cart id become -1, a missing expiry becomes
            // DateTime.MaxValue and a missing trip reference becomes an empty string.
            Assert.Equal(-1, travel[1].ApprovalId);
            Assert.Equal(-1, travel[1].CartId);
            Assert.Equal(DateTime.MaxValue, travel[1].ExpiryDate);
            Assert.Equal("", travel[1].TripReference);
        }

        [Fact]
        public void No_approval_list_fails_but_an_empty_one_succeeds()
        {
            // A null list is a failure, while an empty list succeeds with empty groups rather than
            // null lists.
            Assert.True(ApprovalsMapper.ApprovalListResponseModelListToSuccess(null).HasFailed);
            var empty = ApprovalsMapper.ApprovalListResponseModelListToSuccess(new List<ApprovalListResponseModel>());
            Assert.True(empty.IsSuccess);
            Assert.Empty(empty.Data.TravelApprovals);
        }
    }
}
