/*
 * Converts service user search results into UserSearchView items, and a single comma-separated
 * detail string into a UserBasicDetail, each wrapped in a Result, along with matching failure
 * Results. The list mapper keeps every record and replaces null text fields with empty strings.
 * The detail mapper accepts only text that splits into exactly three comma parts.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Mappers.Base;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public  class SearchUserMapper : BaseMapper
    {

        /// <summary>
        ///     Maps To Result Success
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
         public static Result<List<UserSearchView>> UserSearchViewListToSuccess(
         List<Services.Models.User.UserSearchView> response)
        {
            // A null list is a failure with no data. An empty list returns success with an empty
            // list.
            if (response == null)
                return new Result<List<UserSearchView>>(false,
                    false,
                    null,
                    "Response was empty", FailureType.Default, null);

            var userSearchViewList = new List<UserSearchView>();

            // Every record is mapped with no filtering, so the output count equals the input
            // count. String fields fall back to "" so readers need no null checks on them.
            // DisplayValue and SearchValue both take the SearchValue text, and Group comes from
            // FirstName.
            foreach (var i in response)
                userSearchViewList.Add(new UserSearchView
                {
                    Id = i.Id,
                    DateOfBirth = i.DateOfBirth,
                    DisplayValue = i.SearchValue ?? "",
                    Email = i.Email ?? "",
                    EmployeeNo = i.EmployeeNo ?? "",
                    FirstName = i.FirstName ?? "",
                    Surname = i.Surname ?? "",
                    IdNumber = i.IdNumber ?? "",
                    IsActive = i.IsActive,
                    MobileNo = i.MobileNo ?? "",
                    SaCitizen = i.SaCitizen,
                    SearchValue = i.SearchValue ?? "",
                    Status = i.Status,
                    Group = Platform.Models.Helpers.PickerGroupHelper.GetGroupingValue(i.FirstName ?? "")
                });

            return new Result<List<UserSearchView>>(true,
                true,
                userSearchViewList,
                null, FailureType.Default, null);
        }

        /// <summary>
        ///  Maps To Result Failure 
        /// </summary>
        /// <param name="failureType"></param>
        /// <param name="exception"></param>
        /// <param name="userMessage"></param>
        /// <returns></returns>
        public static Result<List<UserSearchView>> UserSearchViewListToFailure(
            FailureType failureType, Exception exception = null, string userMessage = "")
        {
            return new Result<List<UserSearchView>>(
                false,
                false,
                null,
                userMessage, failureType, exception);
        }

        /// <summary>
        /// Maps To Result Success 
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="detail"></param>
        /// <returns></returns>
        public static Result<UserBasicDetail> UserNameToSuccess(int userId, string detail)
        {
            // Null or empty detail fails with "No user found" before any split is tried.
            if (string.IsNullOrEmpty(detail))
                return new Result<UserBasicDetail>(false,
                    false,
                    null, "No user found", FailureType.Default, null);

            // This split keeps empty parts and does no trimming. So "A,,C" still gives three parts
            // with an empty email, and "A, B, C" keeps the leading spaces on email and phone.
            var nameArr = detail.Split(',');
            // Exactly three parts are required. For example, "A,B,C" maps to name A, email B and
            // phone C, while "A,B" or a name containing a comma falls through to "No user found".
            // This success Result passes true then false as its first two flags, where the list
            // mappers pass true twice.
            if (nameArr.Length == 3)
                return new Result<UserBasicDetail>(true,
                 false,
                 new UserBasicDetail
                 {
                     Id = userId,
                     Name = nameArr[0],
                     Email = nameArr[1],
                     PhoneNumber = nameArr[2]
                 }, "Response was empty", FailureType.Default, null);

            return new Result<UserBasicDetail>(false,
                    false,
                    null, "No user found", FailureType.Default, null);
        }

        /// <summary>
        /// Maps To Result Failure 
        /// </summary>
        /// <param name="failureType"></param>
        /// <param name="exception"></param>
        /// <param name="userMessage"></param>
        /// <returns></returns>
        public static Result<UserBasicDetail> UserNameToFailure(
            FailureType failureType, Exception exception = null, string userMessage = "")
        {
            // Wraps the caller's failure type, exception and message with no detail. The message
            // defaults to an empty string.
            return new Result<UserBasicDetail>(
                false,
                false,
                null,
                userMessage, failureType, exception);
        }
    }
}
