/*
 * Contract for feedback: load a request by Guid, then complete it with a rating and details, or
 * submit new feedback with no request.
 */
using System;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.DataModels.Feedback;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Feedback requests and user feedback submission.
    /// </summary>
    public interface IFeedbackRepository
    {
        Task<Result<FeedbackRequestDetail>> GetFeedBack(Guid feedbackUid);
        /// <summary>
        /// Rating is a plain int, and this contract sets no range for it.
        /// </summary>
        Task<ResultBase> SubmitNewUserFeedback(int rating, string details);
        Task<ResultBase> CompleteFeedbackRequest(Guid feedbackUid, int rating, string details);
    }
}
