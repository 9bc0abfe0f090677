/*
 * Maps the dashboard statistics response from the older inbound login models into DashboardDetails
 * and wraps it in a Result. It also provides failure builders for dashboard, trip item and
 * sync-check calls. All methods are static with no shared state. The failure builders pass the
 * failure type, exception and message straight through, and the sync one returns a ResultBase with
 * no payload.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.DataModels.Misc;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ModelOld = ValdaDor.Mobile.Models.Old.Models;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public class HomeMapper
    {
        public static Result<DashboardDetails> GetDashboardStatisticsResponseModelToSuccess(ModelOld.Inbound.Login.DashboardStatisticsResponseModel response)
        {
            // A null response gives a valueless Result with the "Response was empty" message
            // instead of throwing.
            if (response == null)
                return new Result<DashboardDetails>(false, false, null, userMessage: "Response was empty");

            // MyTripsCount, ReceiptCount, NotificationsCount and ExpenseClaimsCount are always 0
            // because the response is not read for them. Every other field falls back to 0, false
            // or an empty string when the response leaves it null. CanUseBookings arrives as a
            // string: null or empty gives false, and otherwise Convert.ToBoolean parses it. "true"
            // or "False" work in any case, but any other text throws FormatException out of this
            // method.
            var dashboardDetails = new DashboardDetails
            {
                MyTripsCount = 0,
                ReceiptCount = 0, 
                ApprovalsCount = response.WaitingApproval ?? 0,
                NotificationsCount = 0,
                ExpenseClaimsCount = 0,
                AddressCount = response.AddressCount ?? 0,
                AllowStoredCardInPocket = response.AllowStoredCardInPocket ?? false,
                CanUseBookings = !string.IsNullOrEmpty(response.CanUseBookings) && System.Convert.ToBoolean(response.CanUseBookings), 
                CarCount = response.CarCount ?? 0, 
                DriversCount = response.DriversCount ?? 0, 
                GautrainCount = response.GautrainCount ?? 0, 
                LoyaltyCount = response.LoyaltyCount ?? 0, 
                PassportCount = response.PassportCount ?? 0, 
                PassportExpired = response.PassportExpired ?? false, 
                PassportWarning = response.PassportWarning ?? false, 
                PopiLinkUrl =  response.PopiLinkURL ?? "",
                PopiLinkWording = response.PopiLinkWording ?? "", 
                PopiMobileMessage = response.PopiMobileMessage ?? "", 
                UserBehaviorAverage = response.UserBehaviorAverage ?? 0,
                UserBehaviorHappyFace = response.UserBehaviorHappyFace ?? false,
                UserBehaviorShow = response.UserBehaviorShow ?? false, 
                VaccinationCount = response.VaccinationCount ?? 0,
                VisaCount = response.VisaCount ?? 0,
                
            };

            return new Result<DashboardDetails>(true, true, dashboardDetails, "Site Messages Successfully mapped");
        }

        public static Result<DashboardDetails> GetDashboardStatisticsResponseModelToFailure(FailureType failureType,
            System.Exception exception = null, string userMessage = "")
        {
            return new Result<DashboardDetails>(false, false, null, userMessage: userMessage, failureType: failureType,
                exception: exception);
        }

        /// <summary>
        /// Failure builder for a list of TravelCart trip items, shaped like the dashboard failure
        /// builder above.
        /// </summary>
        public static Result<List<TravelCart>> GetTripItemsFailure(FailureType failureType,
            System.Exception exception = null, string userMessage = "")
        {
            return new Result<List<TravelCart>>(false, false, null, userMessage: userMessage, failureType: failureType,
                exception: exception);
        }
        
        /// <summary>
        /// Unlike the other failure builders, this returns a plain ResultBase with no value
        /// attached, carrying only the failure type, exception and message.
        /// </summary>
        public static ResultBase CheckSyncToFailure(FailureType failureType, System.Exception exception = null, string userMessage = "")
        {
            return new ResultBase(false, false, userMessage: userMessage, failureType: failureType, exception: exception);
        }

    }
}
