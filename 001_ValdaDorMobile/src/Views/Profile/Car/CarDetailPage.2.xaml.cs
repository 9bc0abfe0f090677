/*
 * Code-behind for a page whose base type is generic over CarDetailViewModel, with its XAML
 * compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Car;

namespace ValdaDor.Mobile.Views.Profile.Car
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarDetailPage : ValdaDorPageBase<CarDetailViewModel>
    {
        public CarDetailPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
