/*
 * Code-behind for a XAML page typed to TravelMenuViewModel through ValdaDorPageBase, whose
 * constructor only builds the page's markup.
 */
using Lottie.Forms;
using ValdaDor.Mobile.Controls.Buttons;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelMenuPage : ValdaDorPageBase<TravelMenuViewModel>
    {
        #region Constructor
        public TravelMenuPage()
        {
            // Builds the controls declared in this page's XAML, which the XamlCompilation
            // attribute compiles ahead of time rather than parsing at runtime.
            InitializeComponent();
        }
        #endregion
    }
}
