/*
 * Page typed to CarListViewModel through ValdaDorPageBase; its own code only loads the layout
 * declared in XAML.
 */
using ValdaDor.Mobile.Platform.ViewModels.Profile.Car;
using ValdaDor.Mobile.Platform.Base.View;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Car
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarListPage : ValdaDorPageBase<CarListViewModel>
    {
        public CarListPage()
        {
            // Builds the controls from the paired XAML, which is compiled at build time.
            InitializeComponent();
        }
    }
}
