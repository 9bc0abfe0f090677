/*
 * Request bodies for reading one feedback record by its GUID and for writing a rating with its
 * reason, either against a feedback GUID or against the session alone.
 */
using System;

namespace ValdaDor.Mobile.Models.Old.Models.Outbound.Feedback
{
    public class FeedbackSelectRequestModel
    {
        public Guid FeedbackGuid { get; set; }
        public System.Guid SessionUID { get; set; }
    }
    public class FeedbackUpdateRequestModel
    {
        public Guid? FeedbackGuid { get; set; }
        public int? Rating { get; set; }
        public string RatingReason { get; set; }
        public Guid? SessionUID { get; set; }
    }

    public class UserFeedbackUpdateRequestModel
    {
        public Guid? SessionUID { get; set; }
        public int? Rating { get; set; }
        public string RatingReason { get; set; }
    }
}
