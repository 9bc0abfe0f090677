/*
 * Code-behind for the feedback page, whose XAML is compiled at build time.
 */
using ValdaDor.Mobile.Platform.ViewModels.Feedback;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Feedback
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserFeedbackPage
    {
        public UserFeedbackPage()
        {
            // Builds the page's elements from its XAML, so they exist before use.
            InitializeComponent();
        }
    }
}
