/*
 * Converts service-layer comment rules and company booking rules into platform data models wrapped
 * in Result objects. Each success mapper first rejects a null response, then any RequestOutcome
 * whose Type is not Success; both cases yield an unsuccessful result with no data and
 * FailureType.Default. Otherwise the data model is built and returned as successful with
 * hasCachedData set. Comment rules go through a private recursive helper that walks nested
 * additional comments and records their depth. The failure mappers put the caller's failure type,
 * message and exception into an unsuccessful result with null data.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using ValdaDor.Mobile.Platform.Models.DataModels.Company;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Services.Models.Shared;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public class CartCompanyMapper : BaseMapper
    {
        #region Company

        /// <summary>
        /// Map a comment rule and its additional comments from the service model to the datamodel
        /// </summary>
        /// <param name="resRule"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        private static CommentRule mapComments(ValdaDor.Mobile.Services.Models.Comments.CommentRule resRule, Int32 level)
        {
            // Copies the rule's scalar fields and converts its enum-like fields through the
            // extension helpers. Attachment always starts as null, and each mapped rule gets its
            // own new GroupLink Guid, so mapping the same response twice gives different links.
            var comment = new CommentRule()
            {
                Name = resRule.Name,
                Code = resRule.Code,
                CodeId = resRule.CodeId,
                Type = resRule.Type.CommentTypeFromService(),
                Value = resRule.Value,
                Description = resRule.Description,
                Attachment = null,
                AttachmentTypeId = resRule.AttachmentTypeId,
                ShouldShow = resRule.ShouldShow,
                IsRequired = resRule.IsRequired,
                MinLength = resRule.MinLength,
                MaxLength = resRule.MaxLength,
                ForSectorTypeOnly = resRule.ForSectorTypeOnly.SectorTypeToService(),
                IfSectorTypeMissing = resRule.IfSectorTypeMissing.SectorTypeToService(),
                ShowIfParentCode = resRule.ShowIfParentCode,
                InputType = resRule.InputType.InputFileTypeFromService(),
                Level = level,
                GroupLink = Guid.NewGuid(),
            };

            // Each dropdown value is appended in service order, and DisplayValue starts as a copy
            // of Value.
            foreach (var t in resRule.DropdownValues)
            {
                comment.DropdownValues.Add(new CommentDropDownValue()
                {
                    Id = t.Id,
                    Code = t.Code,
                    Type = t.Type.CommentTypeFromService(),
                    Value = t.Value,
                    ShowTextBox = t.ShowTextBox,
                    DisplayValue = t.Value,
                    SectorType = t.SectorType.SectorTypeToService(),
                });
            }

            // level is a by-value parameter, so this increment only affects this call: every
            // direct child gets the parent's level plus one. For example, a root mapped with 0
            // whose two additional comments each have a child ends up as root 0, both children 1,
            // and both grandchildren 2.
            level++;
            foreach (var t in resRule.AdditionalComments)
            {
                // Recursion depth follows the nesting of AdditionalComments in the response, and
                // each subtree is fully mapped before it is added to its parent.
                var x = mapComments(t, level);
                comment.AdditionalComments.Add(x);
            }

            return comment;
        }

        /// <summary>
        /// Request successful, map from the service model to the datamodel
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static Result<List<CommentRule>> CommentListToSuccess(RequestOutcome<List<ValdaDor.Mobile.Services.Models.Comments.CommentRule>>? response)
        {
            // A null response and a non-Success outcome both give FailureType.Default, so only the
            // user message tells these two cases apart.
            if (response == null)
                return new Result<List<CommentRule>>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: "Response was empty",
                    failureType: FailureType.Default);

            if (response.Type != Services.Models.Enums.OutcomeType.Success)
            {
                return new Result<List<CommentRule>>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured),
                    failureType: FailureType.Default);
            }


            var comments = new List<CommentRule>();

            // Every top-level rule starts at level 0. An empty Data list still produces a
            // successful result with an empty list.
            foreach (var item in response.Data)
            {
                comments.Add(mapComments(item, 0));

            }

            return new Result<List<CommentRule>>(
                isSuccess: true,
                hasCachedData: true,
                data: comments,
                userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured),
                failureType: FailureType.Default);
        }

        /// <summary>
        /// Get comments list failed
        /// </summary>
        /// <param name="failureType"></param>
        /// <param name="exception"></param>
        /// <param name="userMessage"></param>
        /// <returns></returns>
        public static Result<List<CommentRule>> CommentListToFailure(
            FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            // Carries the caller's failureType and exception unchanged. data stays null so callers
            // can't mistake this for an empty comment list.
            return new Result<List<CommentRule>>(
                isSuccess: false,
                hasCachedData: false,
                data: null,
                userMessage: userMessage,
                failureType: failureType,
                exception: exception);
        }

        /// <summary>
        /// Request successful, map from the service model to the datamodel
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static Result<CompanyRules> BookingCompanyRulesToSuccess(RequestOutcome<ValdaDor.Mobile.Services.Models.Company.CompanyRules>? response)
        {
            if (response == null)
                return new Result<CompanyRules>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: "Response was empty",
                    failureType: FailureType.Default);

            // Data is only read after the outcome type is confirmed as Success.
            if (response.Type != Services.Models.Enums.OutcomeType.Success)
            {
                return new Result<CompanyRules>(
                    isSuccess: false,
                    hasCachedData: false,
                    data: null,
                    userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured),
                    failureType: FailureType.Default);
            }

            // Only these five flags are copied into the platform model. Any other field on the
            // service CompanyRules is dropped here.
            var companyRules = new CompanyRules()
            {
                IsTestCompany = response.Data.IsTestCompany,
                DisableConsultantInstruction = response.Data.DisableConsultantInstruction,
                EnableMultiBundleFees = response.Data.EnableMultiBundleFees,
                DefaultConsultantFeesToOnline = response.Data.DefaultConsultantFeesToOnline,
                EnableCardCreateWhenBooking = response.Data.EnableCardCreateWhenBooking
            };

            return new Result<CompanyRules>(
                isSuccess: true,
                hasCachedData: true,
                data: companyRules,
                userMessage: LocalizationHelper.Localize(LocalizationKey.RepositoryUnexpectedErrorOccured),
                failureType: FailureType.Default);
        }

        /// <summary>
        /// Booking rules request failed, returns failure information
        /// </summary>
        /// <param name="failureType"></param>
        /// <param name="exception"></param>
        /// <param name="userMessage"></param>
        /// <returns></returns>
        public static Result<CompanyRules> BookingCompanyRulesToFailure(
            FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            // Same shape as CommentListToFailure: unsuccessful, no cached data, null data, with
            // the caller's failure details passed through.
            return new Result<CompanyRules>(
                isSuccess: false,
                hasCachedData: false,
                data: null,
                userMessage: userMessage,
                failureType: failureType,
                exception: exception);
        }

        #endregion Company
    }
}
