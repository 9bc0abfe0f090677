/*
 * Builds a new list of three approval records, all waiting for approval, with dates computed from
 * the current local time on each call. The records share every fixed field and differ only in
 * their travel date ranges and newly generated GUIDs. Each travel date keeps the calendar day of
 * an offset from now but sets a fixed time of day, so the first day always starts at 10:15 and the
 * last ends at 22:30.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Approvals_Trips;

namespace ValdaDor.Mobile.Repository.Repository.Approvals
{
    public static class ApprovalMockHelper
    {
        /// <summary>
        /// Records come back in the order they were added: 9 days out, then 21 to 27 days out, then
        /// 3 to 4 days out. Callers that need them in date order must sort them.
        /// </summary>
        public static List<ApprovalListResponseModel> MockApprovalList()
        {
            // A new list is created on each call, so a caller can change it without affecting
            // later calls.
            var allApprovals = new List<ApprovalListResponseModel>();
            // Both offsets are nine days, so the first record starts and ends on the same calendar
            // day, from 10:15 to 22:30. For example, when now is 18:40 on the 1st, both dates fall
            // on the 10th.
            var firstTripDate = DateTime.Now.AddDays(9);
            var secondTripDate = DateTime.Now.AddDays(9);

            // The two expiry values are four days apart. cadd_ExpiryDate is now plus 4 days
            // 7:12:04, and cadd_ExpiryDate_DateTime is now plus 7:12:04. flow_StartedDate is three
            // days ago, stored as an invariant-culture string, so its text does not depend on the
            // device locale.
            allApprovals.Add(new ApprovalListResponseModel
            {
                Travellers = new List<Traveller>
                {
                    new Traveller
                    {
                        TravellerName = "Joe Soap"
                    }
                },
                IsTravel = true,
                IsSuperuser = false,
                ciadd_SectorTypeID = 1,
                ApprovalURL = "https://approvals.example/approval.aspx",
                ApproveTravellers = "Joe Soap",
                PaxString = "",
                approval_id = 123,
                cadd_ExpiryDate = DateTime.Now.AddDays(4).AddHours(7).AddMinutes(12).AddSeconds(4),
                cadd_ExpiryDate_DateTime = DateTime.Now.AddHours(7).AddMinutes(12).AddSeconds(4),
                cadd_FirstTravelDate = new DateTime(firstTripDate.Year, firstTripDate.Month, firstTripDate.Day, 10,15,0),
                cadd_LastTravelDate = new DateTime(secondTripDate.Year, secondTripDate.Month, secondTripDate.Day, 22,30,0),
                cadd_TripName = ".Net Conference Tour",
                cart_CartID = 456,
                cart_Guid = Guid.NewGuid(),
                cart_TripRef = "#204DDA9",
                flow_GUID = Guid.NewGuid(),
                flow_StartedDate = DateTime.Now.AddDays(-3).ToString(System.Globalization.CultureInfo.InvariantCulture),
                stat_HeaderColour = "#feff7f",
                stat_Severity = "1",
                stat_Status = "Waiting for Approval"
            });

            // The second record spans 21 to 27 days ahead. When now is the 1st, it runs from the
            // 22nd at 10:15 to the 28th at 22:30.
            firstTripDate = DateTime.Now.AddDays(21);
            secondTripDate = DateTime.Now.AddDays(27);
            // Lookups by approval_id or cart_CartID match all three records. cart_Guid and
            // flow_GUID are the only values that differ.
            allApprovals.Add(new ApprovalListResponseModel
            {
                Travellers = new List<Traveller>
                {
                    new Traveller
                    {
                        TravellerName = "Joe Soap"
                    }
                },
                IsTravel = true,
                IsSuperuser = false,
                ciadd_SectorTypeID = 1,
                ApprovalURL = "https://approvals.example/approval.aspx",
                ApproveTravellers = "Joe Soap",
                PaxString = "",
                approval_id = 123,
                cadd_ExpiryDate = DateTime.Now.AddDays(4).AddHours(7).AddMinutes(12).AddSeconds(4),
                cadd_ExpiryDate_DateTime = DateTime.Now.AddHours(7).AddMinutes(12).AddSeconds(4),
                cadd_FirstTravelDate = new DateTime(firstTripDate.Year, firstTripDate.Month, firstTripDate.Day, 10, 15, 0),
                cadd_LastTravelDate = new DateTime(secondTripDate.Year, secondTripDate.Month, secondTripDate.Day, 22, 30, 0),
                cadd_TripName = ".Net Conference Tour",
                cart_CartID = 456,
                cart_Guid = Guid.NewGuid(),
                cart_TripRef = "#204DDA9",
                flow_GUID = Guid.NewGuid(),
                flow_StartedDate = DateTime.Now.AddDays(-3).ToString(System.Globalization.CultureInfo.InvariantCulture),
                stat_HeaderColour = "#feff7f",
                stat_Severity = "1",
                stat_Status = "Waiting for Approval"
            });

            // The third record is the nearest one, running from now plus 3 days at 10:15 to now
            // plus 4 days at 22:30.
            firstTripDate = DateTime.Now.AddDays(3);
            secondTripDate = DateTime.Now.AddDays(4);
            allApprovals.Add(new ApprovalListResponseModel
            {
                Travellers = new List<Traveller>
                {
                    new Traveller
                    {
                        TravellerName = "Joe Soap"
                    }
                },
                IsTravel = true,
                IsSuperuser = false,
                ciadd_SectorTypeID = 1,
                ApprovalURL = "https://approvals.example/approval.aspx",
                ApproveTravellers = "Joe Soap",
                PaxString = "",
                approval_id = 123,
                cadd_ExpiryDate = DateTime.Now.AddDays(4).AddHours(7).AddMinutes(12).AddSeconds(4),
                cadd_ExpiryDate_DateTime = DateTime.Now.AddHours(7).AddMinutes(12).AddSeconds(4),
                cadd_FirstTravelDate = new DateTime(firstTripDate.Year, firstTripDate.Month, firstTripDate.Day, 10, 15, 0),
                cadd_LastTravelDate = new DateTime(secondTripDate.Year, secondTripDate.Month, secondTripDate.Day, 22, 30, 0),
                cadd_TripName = ".Net Conference Tour",
                cart_CartID = 456,
                cart_Guid = Guid.NewGuid(),
                cart_TripRef = "#204DDA9",
                flow_GUID = Guid.NewGuid(),
                flow_StartedDate = DateTime.Now.AddDays(-3).ToString(System.Globalization.CultureInfo.InvariantCulture),
                stat_HeaderColour = "#feff7f",
                stat_Severity = "1",
                stat_Status = "Waiting for Approval"
            });

            return allApprovals;
        }
    }
}
