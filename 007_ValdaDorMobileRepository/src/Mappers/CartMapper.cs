using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.Helpers.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Services.Localization;
using ValdaDor.Mobile.Repository.Mappers.Base;
using ValdaDor.Mobile.Services.Models.Cart.Response;
using ResultPrimitive = ValdaDor.Mobile.Platform.Models.PlatformModels.Results.ResultPrimitive<int>;

namespace ValdaDor.Mobile.Repository.Mappers
{
    /// <summary>
    /// Maps cart submission replies to a single integer cart id.
    /// </summary>
    public class CartMapper : BaseMapper
    {
        #region Cart

        /// <summary>
        /// Map from response to cart id
        /// </summary>
        /// <param name="response">Responce containing a cart id</param>
        /// <returns></returns>
        public static ResultPrimitive CartResponseModelToSuccess(ValdaDor.Mobile.Services.Models.Cart.Response.CartResponse? response)
        {
            // A result of -1 marks no cart id on both the empty-reply and the failure paths, so
            // callers must check success and not rely on the id alone.
            if (response == null)
            {
                return new ResultPrimitive(
                    isSuccess: false,
                    hasCachedData: false,
                    data: -1,
                    userMessage: "Response was empty",
                    failureType: FailureType.Default);
            }

            // The server's message is passed through to the user as is, defaulting to "". The id
            // is not checked, so a reply with id 0 still counts as success.
            return new ResultPrimitive(
                isSuccess: true,
                hasCachedData: true,
                data: response.Id,
                userMessage: response.Message ?? "",
                failureType: FailureType.Default);
        }

        /// <summary>
        /// Failure message for posting a cart
        /// </summary>
        /// <param name="failureType">type of failure #see enum</param>
        /// <param name="exception">exception if there is one thrown</param>
        /// <param name="userMessage">Message to display to the user</param>
        /// <returns></returns>
        public static ResultPrimitive CartResponseModelToFailure(
            FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            // The same -1 sentinel as the empty-reply case keeps every failed cart post on one "no
            // id" value.
            return new ResultPrimitive(
                isSuccess: false, 
                hasCachedData: false, 
                data: -1,
                userMessage: userMessage, 
                failureType: failureType, 
                exception: exception);
        }

        #endregion
    }
}
