/*
 * Code-behind for a XAML page typed to CarListViewModel through its generic base page; the XAML is
 * compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Car;


namespace ValdaDor.Mobile.Views.Profile.Car
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarListPage : ValdaDorPageBase<CarListViewModel>
    {
        public CarListPage ()
        {
            // Builds the page's XAML-defined elements; it must run before anything uses them.
            InitializeComponent ();
        }
    }
}
