/*
 * Code-behind for a compiled XAML page whose base class takes LoyaltyDetailViewModel as its type
 * argument.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Loyalties;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Loyalties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyaltyDetailPage : ValdaDorPageBase<LoyaltyDetailViewModel>
    {
        public LoyaltyDetailPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
