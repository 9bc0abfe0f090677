using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Infrastructure.Converters;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Car;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.Car
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarListPage : ValdaDorPageBase<CarListViewModel>
    {
        /// <summary>
        /// Code-behind only; the page's behaviour comes from its CarListViewModel through
        /// ValdaDorPageBase.
        /// </summary>
        public CarListPage()
        {
            // XamlCompilation compiles the markup at build time, so XAML errors surface then.
            InitializeComponent();
        }
    }
}
