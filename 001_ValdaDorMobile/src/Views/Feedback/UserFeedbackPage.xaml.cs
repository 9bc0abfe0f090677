/*
 * Code-behind for a page whose base class is ValdaDorPageBase, typed with UserFeedbackViewModel.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Feedback;

namespace ValdaDor.Mobile.Views.Feedback
{
    public partial class UserFeedbackPage : ValdaDorPageBase<UserFeedbackViewModel>
    {
        public UserFeedbackPage()
        {
            // Builds the controls declared in the page's XAML, so it must run before any of them
            // are used.
            InitializeComponent();
        }
    }
}
