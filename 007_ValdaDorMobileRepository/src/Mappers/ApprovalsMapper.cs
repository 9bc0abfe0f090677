/*
 * Turns service-layer approval responses into platform Result values. Each success method returns
 * a failed result when the list is null; otherwise it maps every item, filling in defaults for
 * missing fields, and wraps the output as a successful result. Each failure method builds a failed
 * result carrying the caller's failure type, exception and message. Approval lists are also split
 * into travel, non-travel and superuser groups. The methods are static and share no state, so a
 * caller chooses the success or failure variant by how its request ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Approvals_Trips;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Services.Models.Approval.Flow;

namespace ValdaDor.Mobile.Repository.Mappers
{
    /// <summary>
    /// Approval conversions come in pairs; both methods in a pair return the same Result type, so
    /// one call site can return either outcome.
    /// </summary>
    public class ApprovalsMapper : BaseMapper
    {
        public static Result<ApprovalGroups> ApprovalListResponseModelListToSuccess(List<ApprovalListResponseModel> response)
        {
            // A null list gives a failed result with a fixed English message and no failure type.
            // An empty list is not null, so it passes through and yields three empty groups.
            if (response == null)
            {
                return new Result<ApprovalGroups>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: "Response was empty"
                );
            }

            var result = new List<Approval>();

            foreach (var item in response)
            {
                // Missing ids become -1 and missing strings become empty. A missing expiry becomes
                // DateTime.MaxValue and missing travel dates become DateTime.Now. A missing
                // CartGuid or FlowGuid gets a fresh random Guid on every call, so mapping the same
                // item twice gives different values. A null Travellers list leaves Travellers
                // null, while ApproveTravellers becomes empty; names "A" and "B" join to "A, B".
                // With no sector type id, Id is -1 and both Name and Type come from casting -1000
                // to SectorType.
                var approval = new Approval
                {
                    ApprovalId = item.approval_id ?? -1,
                    Status = item.stat_Status ?? "",
                    ApprovalUrl = item.ApprovalURL ?? "",
                    ExpiryDate = item.cadd_ExpiryDate_DateTime ?? DateTime.MaxValue,
                    TripReference = item.cart_TripRef ?? "",
                    Severity = item.stat_Severity ?? "",
                    CartGuid = item.cart_Guid ?? Guid.NewGuid(),
                    TripName = item.cadd_TripName ?? "",
                    FirstTravelDate = item.cadd_FirstTravelDate ?? DateTime.Now,
                    LastTravelDate = item.cadd_LastTravelDate ?? DateTime.Now,
                    HeaderColour = item.stat_HeaderColour ?? "",
                    FlowGuid = item.flow_GUID ?? Guid.NewGuid(),
                    CartId = item.cart_CartID ?? -1,
                    IsSuperuser = item.IsSuperuser.GetValueOrDefault(),
                    StartedDate = item.flow_StartedDate ?? "",
                    Travellers = item.Travellers?
                        .Select(t => new Platform.Models.DataModels.Approvals.Traveller
                        {
                            Name = t?.TravellerName ?? ""
                        }).ToList(),
                    ApproveTravellers = string.Join(", ", item.Travellers?.Select(i => i?.TravellerName).ToArray() ?? Array.Empty<string>()),
                    Sector = new Sector
                    {
                        Id = item.ciadd_SectorTypeID ?? -1,
                        Name = item.ciadd_SectorTypeID is null ? ((SectorType)(-1000)).ToDescription() : ((SectorType)item.ciadd_SectorTypeID.Value).ToDescription(),
                        Type = (SectorType)(item.ciadd_SectorTypeID ?? -1000)
                    },
                    IsTravel = item.IsTravel.GetValueOrDefault()
                };

                // Items are appended in source order, and the Where filters below keep that order
                // within each group.
                result.Add(approval);
            }

            // Every superuser item goes to SuperApprovals whatever its IsTravel value, and the
            // rest split on IsTravel, so each approval lands in exactly one group. For example,
            // {IsSuperuser=true, IsTravel=true} appears only in SuperApprovals.
            var output = new ApprovalGroups
            {
                TravelApprovals = result
                   .Where(x => !x.IsSuperuser && x.IsTravel)
                   .ToList(),

                NonTravelApprovals = result
                   .Where(x => !x.IsSuperuser && !x.IsTravel)
                   .ToList(),

                SuperApprovals = result
                   .Where(x => x.IsSuperuser)
                   .ToList()
            };

            // Success is reported with hasCachedData true and a localized message, unlike the
            // fixed text on the null path.
            return new Result<ApprovalGroups>(
                isSuccess: true,
                hasCachedData: true,
                data: output,
                userMessage: LocalizationHelper.Localize(LocalizationKey.Success)
            );
        }

        /// <summary>
        /// Data is always null here; userMessage defaults to empty and exception to null when the
        /// caller omits them.
        /// </summary>
        public static Result<ApprovalGroups> ApprovalListResponseModelListToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<ApprovalGroups>(
                isSuccess: false,
                hasCachedData: false,
                data: null,
                userMessage: userMessage,
                failureType: failureType,
                exception: exception
            );
        }

        /// <summary>
        /// Maps flow types, each with its user list, into ApprovalFlow items, using the same
        /// null-list rule as the approval list.
        /// </summary>
        public static Result<List<ApprovalFlow>> FlowTypeCompanyUserToSuccess(List<FlowTypeCompanyUser> response)
        {
            if (response == null)
            {
                return new Result<List<ApprovalFlow>>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: "Response was empty"
                );
            }

            var result = new List<ApprovalFlow>();

            foreach (var item in response)
            {
                // Every flow starts with IsShowing true. FieldToUpdate is the flow type name
                // passed through ReplaceWhitespace with an empty replacement, or empty when the
                // name is null. A null Users list becomes an empty list, and each user's missing
                // MaxLimitValue becomes -1; Name and DisplayValue both hold the user name.
                var approval = new ApprovalFlow
                {
                    Id = item.Id,
                    Name = item.FlowTypeName ?? "",
                    IsActive = item.IsActive,
                    IsShowing = true,
                    IsMandatory = item.IsMandatory,
                    FieldToUpdate = item.FlowTypeName?.ReplaceWhitespace("") ?? "",
                    Users = item.Users?
                        .Select(x => new ApprovalUser
                        {
                            Id = x.UserId,
                            Name = x.UserName ?? "",
                            DisplayValue = x.UserName ?? "",
                            MaxLimitValue = x.MaxLimitValue ?? -1,
                            BUnitCompanyId = x.BUnitCompanyId,
                        }).ToList() ?? new List<ApprovalUser>()
                };

                result.Add(approval);
            }

            return new Result<List<ApprovalFlow>>(
                isSuccess: true,
                hasCachedData: true,
                data: result,
                userMessage: LocalizationHelper.Localize(LocalizationKey.Success)
            );
        }

        /// <summary>
        /// Failure twin of FlowTypeCompanyUserToSuccess, with the same Result type and no data.
        /// </summary>
        public static Result<List<ApprovalFlow>> FlowTypeCompanyUserToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<ApprovalFlow>>(
                isSuccess: false,
                hasCachedData: false,
                data: null,
                userMessage: userMessage,
                failureType: failureType,
                exception: exception
            );
        }

        /// <summary>
        /// The parameter holds the service-layer Approver type, and the result holds the platform
        /// Approver of the same name.
        /// </summary>
        public static Result<List<Approver>> ApproverSearchToSuccess(List<ValdaDor.Mobile.Services.Models.Approval.Search.Approver> response)
        {
            if (response == null)
            {
                return new Result<List<Approver>>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: "Response was empty"
                );
            }

            var result = new List<Approver>();

            foreach (var item in response)
            {
                // DisplayValue joins the raw names, so a null FirstName with LastName "Smith"
                // gives " Smith". Group comes from PickerGroupHelper applied to the first name, or
                // to an empty string when it is null.
                var approval = new Approver
                {
                    Id = item.Id,
                    FirstName = item.FirstName ?? "",
                    LastName = item.LastName ?? "",
                    EmailAddress = item.EmailAddress ?? "",
                    DisplayValue = item.FirstName + " " + item.LastName,
                    Group = PickerGroupHelper.GetGroupingValue(item.FirstName ?? "")
                };

                result.Add(approval);
            }

            // This success message is a fixed English string rather than a localized one.
            return new Result<List<Approver>>(
                isSuccess: true,
                hasCachedData: true,
                data: result,
                userMessage: "Successfully mapped approvers"
            );
        }

        /// <summary>
        /// Failure twin of ApproverSearchToSuccess, with no data.
        /// </summary>
        public static Result<List<Approver>> ApproverSearchToFailure(FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<Approver>>(
                isSuccess: false,
                hasCachedData: false,
                data: null,
                userMessage: userMessage,
                failureType: failureType,
                exception: exception
            );
        }
    }
}
