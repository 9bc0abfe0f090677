#region Using Directives

using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Feedback;
using Xamarin.Forms.Xaml;

#endregion

namespace ValdaDor.Mobile.Views.Feedback
{
    /// <summary>
    /// User feedback screen
    /// </summary>
    [XamlFilePath("Views\\Feedback\\UserFeedbackPage.xaml")]
    public partial class UserFeedbackPage : ValdaDorPageBase<UserFeedbackViewModel>
    {
        #region Lifecycle

        /// <summary>
        /// Initializes a new instance of the <see cref="UserFeedbackPage" /> class.
        /// </summary>
        public UserFeedbackPage() 
            : base(false)
        {
            // Loads the controls declared in UserFeedbackPage.xaml; fields for named elements stay
            // null until this call has run.
            InitializeComponent();
        }

        #endregion
    }
}
