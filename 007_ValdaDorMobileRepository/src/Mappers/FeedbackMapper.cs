/*
 * Converts the inbound feedback select response into a FeedbackRequestDetail wrapped in a Result.
 * It also builds the matching failure Result when the caller has a failure type, exception or
 * message instead of a response. Both methods are static and share no state. The success path
 * turns a null response into a valueless Result instead of throwing.
 */
using System;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Feedback;
using ValdaDor.Mobile.Platform.Models.DataModels.Feedback;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Mappers.Base;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public class FeedbackMapper : BaseMapper
    {
        public static Result<FeedbackRequestDetail> GetFeedbackSelectResponseModelToSuccess(FeedbackSelectResponseModel response)
        {
            // A null response gives a Result with no value and the "Response was empty" message,
            // rather than an exception.
            if (response == null)
                return new Result<FeedbackRequestDetail>(false, false, null, userMessage: "Response was empty");

            // Every nullable field gets a fallback. Strings become empty, ids become -1, and
            // ItemNumber and Rating become 0. Missing dates take the local time of this call, and
            // a missing Uid gets a fresh Guid, so two mappings of the same response can differ in
            // Uid and dates.
            var feedbackResult = new FeedbackRequestDetail
            {
                Type = response.cf_Type ?? "",
                Active = response.cf_Active ?? false,
                CartId = response.cf_CartID ?? -1,
                CompanyId = response.cf_CompanyID ?? -1,
                ConsultantName = response.ConsultantName ?? "",
                Created = response.cf_Created ?? DateTime.Now,
                Id = response.cf_FeedbackID ?? -1,
                ItemNumber = response.cf_ItemNumber ?? 0,
                Rating = response.cf_Rating ?? 0,
                Reason = response.cf_RatingReason ?? "",
                Timestamp = response.cf_RatingTimestamp ?? DateTime.Now,
                Uid = response.cf_FeedbackUID ?? Guid.NewGuid(),
                UserId = response.cf_UserID ?? -1,
                VendorName = response.VendorName ?? ""
            };

            return new Result<FeedbackRequestDetail>(true, true, feedbackResult,
                "Company Local Settings mapped successfully");
        }

        public static Result<FeedbackRequestDetail> GetFeedbackSelectResponseModelToFailure(FailureType failureType,
            Exception exception = null, string userMessage = "")
        {
            return new Result<FeedbackRequestDetail>(false, false, null, userMessage: userMessage, failureType: failureType,
                exception: exception);
        }
    }
}
