/*
 * Converts service site messages into platform SiteMessage items wrapped in a Result, and builds
 * the matching failure Result. Each record is copied one-for-one, with the service Message text
 * moved into MessageContent and null text replaced by empty strings.
 */
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.SiteMessages;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Repository.Mappers.Base;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public class SiteMessageMapper : BaseMapper
    {
        /// <summary>
        ///  Maps To Result Success 
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static Result<List<SiteMessage>> GetSiteMessageResponseModelListToSuccess(
            List<Services.Models.Messages.SiteMessage> response)
        {
            // A null list is a failure with no data. An empty list returns success with no items.
            if (response == null)
                return new Result<List<SiteMessage>>(false,
                    false,
                    null,
                    "Response was empty", FailureType.Default, null);

            var siteMessageList = new List<SiteMessage>();

            foreach (var i in response)
                siteMessageList.Add(new SiteMessage
                {
                    Id = i.Id,
                    Title = i.Title ?? "",
                    ReadNowLabel = i.ReadNowLabel ?? "",
                    ReadLaterLabel = i.ReadLaterLabel ?? "",
                    MessageContent = i.Message ?? ""
                });

            // Unlike the search mappers, this success Result carries a fixed confirmation message
            // instead of null.
            return new Result<List<SiteMessage>>(true,
                true,
                siteMessageList,
                "Site Messages Successfully mapped", FailureType.Default, null);
        }

        /// <summary>
        ///  Maps To Result Failure 
        /// </summary>
        /// <param name="failureType"></param>
        /// <param name="exception"></param>
        /// <param name="userMessage"></param>
        /// <returns></returns>
        public static Result<List<SiteMessage>> GetSiteMessageResponseModelListToFailure(
            FailureType failureType, Exception exception = null, string userMessage = "")
        {
            // Passes the caller's failure type, exception and message through with no data. The
            // message defaults to an empty string.
            return new Result<List<SiteMessage>>(
                false,
                false,
                null,
                userMessage, failureType, exception);
        }
    }
}
