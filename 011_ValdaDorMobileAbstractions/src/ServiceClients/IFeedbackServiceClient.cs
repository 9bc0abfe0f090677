using System.Threading.Tasks;
using ValdaDor.Mobile.Models.Old.Models.Inbound.Feedback;
using ValdaDor.Mobile.Models.Old.Models.Outbound.Feedback;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// Calls to the older mobile service for feedback requests and user feedback.
    /// </summary>
    public interface IFeedbackServiceClient
    {
        Task<FeedbackSelectResponseModel> GetFeedbackRequestDetails(string authToken, FeedbackSelectRequestModel request);
        Task<bool> SubmitFeedbackRequest(string authToken, FeedbackUpdateRequestModel request);
        Task<bool> SubmitNewUserFeedback(string authToken, UserFeedbackUpdateRequestModel request);
    }
}
