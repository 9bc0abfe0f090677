/*
 * Converts lists of service search records into UserSearch picker items wrapped in a Result, and
 * builds the matching failure Result. Both success mappers split each record's comma-separated
 * text into name, email and phone parts and keep only records that give exactly three parts. A
 * null list gives a failure Result, while an empty list gives a success Result holding an empty
 * list.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Mappers.Base;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public class SearchUserCompanyMapper : BaseMapper
    {

        /// <summary>
        ///  Maps to the UserSearch list
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static Result<List<Platform.Models.DataModels.Search.UserSearch>> GetUserByTypeListToSuccess(List<Services.Models.Generic.KeyValueIntStr> response)
        {
            // A null list is reported as a failure with no data. An empty list does not stop here:
            // it falls through and returns success with zero items.
            if (response == null)
                return new Result<List<Platform.Models.DataModels.Search.UserSearch>>(false,
                    false,
                    null,
                    "Response was empty", FailureType.Default, null);

            var userSearchList = new List<Platform.Models.DataModels.Search.UserSearch>();

            foreach (var i in response)
            {
                // RemoveEmptyEntries drops blank parts, so "A,,C" gives two parts and the record
                // is skipped. A null Value becomes an empty array instead of throwing.
                var nameArray = i.Value?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) ??
                                Array.Empty<string>();

                // Records whose text does not split into exactly three parts are dropped without
                // any error, so the output can hold fewer items than the input. For example,
                // "A,B,C" maps to name A, email B and phone C, with B and C repeated as the second
                // and third display values. "A,B,C,D" gives four parts and is skipped. Group is
                // taken from the first part before trimming.
                if (nameArray.Length == 3)
                    userSearchList.Add(new Platform.Models.DataModels.Search.UserSearch
                    {
                        Id = i.Id,
                        DisplayValue = nameArray[0].Trim(),
                        Name = nameArray[0].Trim(),
                        EmailAddress = nameArray[1].Trim(),
                        PhoneNumber = nameArray[2].Trim(),
                        HasSecondDisplayValue = true,
                        SecondDisplayValue = nameArray[1].Trim(),
                        HasThirdDisplayValue = true,
                        ThirdDisplayValue = nameArray[2].Trim(),
                        Group = Platform.Models.Helpers.PickerGroupHelper.GetGroupingValue(nameArray[0])   
                    });
            }

            // Success is returned even when every record was skipped, so an empty list inside a
            // success Result means nothing matched.
            return new Result<List<Platform.Models.DataModels.Search.UserSearch>>(true,
                true,
                userSearchList,
                null, FailureType.Default, null);
        }

        /// <summary>
        ///  Maps To Result Success 
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static Result<List<Platform.Models.DataModels.Search.UserSearch>> UserSearchByTypeListToSuccess(List<Services.Models.User.SearchUserCompanyUsersByType> response)
        {
            if (response == null)
                return new Result<List<Platform.Models.DataModels.Search.UserSearch>>(false,
                    false,
                    null,
                    "Response was empty", FailureType.Default, null);

            var userSearchList = new List<Platform.Models.DataModels.Search.UserSearch>();

            foreach (var i in response)
            {
                // Uses the same three-part splitting rule as the key-value mapper, applied to
                // SearchValue. The resulting item's Id comes from UserId.
                var nameArray = i.SearchValue?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) ??
                                Array.Empty<string>();

                if (nameArray.Length == 3)
                    userSearchList.Add(new Platform.Models.DataModels.Search.UserSearch
                    {
                        Id = i.UserId,
                        DisplayValue = nameArray[0].Trim(),
                        Name = nameArray[0].Trim(),
                        EmailAddress = nameArray[1].Trim(),
                        PhoneNumber = nameArray[2].Trim(),
                        HasSecondDisplayValue = true,
                        SecondDisplayValue = nameArray[1].Trim(),
                        HasThirdDisplayValue = true,
                        ThirdDisplayValue = nameArray[2].Trim(),
                        Group = Platform.Models.Helpers.PickerGroupHelper.GetGroupingValue(nameArray[0])   
                    });
            }

            return new Result<List<Platform.Models.DataModels.Search.UserSearch>>(true,
                true,
                userSearchList,
                null, FailureType.Default, null);
        }

        /// <summary>
        ///  Maps To Result Failure 
        /// </summary>
        /// <param name="failureType"></param>
        /// <param name="exception"></param>
        /// <param name="userMessage"></param>
        /// <returns></returns>
        public static Result<List<Platform.Models.DataModels.Search.UserSearch>> UserSearchByTypeListToFailure(
            FailureType failureType, Exception exception = null, string userMessage = "")
        {
            // Wraps the caller's failure type, exception and message with no data. When no message
            // is passed, the text is an empty string.
            return new Result<List<Platform.Models.DataModels.Search.UserSearch>>(
                false,
                false,
                null,
                userMessage, failureType, exception);
        }
    }
}
