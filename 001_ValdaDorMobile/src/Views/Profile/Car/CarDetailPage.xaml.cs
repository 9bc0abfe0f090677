using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Car;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Car
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarDetailPage : ValdaDorPageBase<CarDetailViewModel>
    {
        /// <summary>
        /// Type argument ties this page to CarDetailViewModel through the ValdaDorPageBase generic.
        /// </summary>
        public CarDetailPage()
        {
            // Loads the compiled XAML layout; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
