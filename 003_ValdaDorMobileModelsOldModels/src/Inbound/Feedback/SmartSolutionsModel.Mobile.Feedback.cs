using Prism.Mvvm;
using System;

namespace ValdaDor.Mobile.Models.Old.Models.Inbound.Feedback
{
    /// <summary>
    /// Derives from BindableBase so VendorName changes reach bound views.
    /// </summary>
    public class FeedbackSelectResponseModel : BindableBase
    {
        public int? cf_FeedbackID { get; set; }
        public Guid? cf_FeedbackUID { get; set; }
        public int? cf_CartID { get; set; }
        public short? cf_ItemNumber { get; set; }
        public int? cf_CompanyID { get; set; }
        public int? cf_UserID { get; set; }
        public string cf_Type { get; set; }
        public bool? cf_Active { get; set; }
        public bool? cf_SMSSent { get; set; }
        public DateTime? cf_SMSTimestamp { get; set; }
        public bool? cf_EmailSent { get; set; }
        public DateTime? cf_EmailTimestamp { get; set; }
        public DateTime? cf_Created { get; set; }
        public int? cf_Rating { get; set; }
        public string cf_RatingReason { get; set; }
        public DateTime? cf_RatingTimestamp { get; set; }
        private string _name;
        /// <summary>
        /// The setter stores the value wrapped in a rating prompt. For example, setting "X"
        /// makes it return "Please rate your interaction with X?".
        /// </summary>
        public string VendorName
        {
            get => _name;
            set
            {
                // The change notice is raised here once the prompt text is
                // put in place.
                var prompt = $"Please rate your interaction with {value}?";
                SetProperty(ref _name, prompt);
            }
        }
        public string ConsultantName { get; set; }
    }
}
