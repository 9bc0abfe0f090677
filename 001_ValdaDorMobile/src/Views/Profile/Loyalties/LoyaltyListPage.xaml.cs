/*
 * Code-behind for a XAML page that is typed to LoyaltyListViewModel through the generic page base
 * and only loads its markup.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Loyalties;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Loyalties
{
    /// <exclude />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyaltyListPage : ValdaDorPageBase<LoyaltyListViewModel>
    {
        public LoyaltyListPage()
        {
            // Builds the controls declared in the XAML; without this call the page would show none
            // of its markup.
            InitializeComponent();
        }
    }
}
