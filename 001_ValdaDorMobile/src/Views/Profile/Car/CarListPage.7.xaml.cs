using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ValdaDor.Mobile.Platform;
using ValdaDor.Mobile.Platform.Models;
using ValdaDor.Mobile.Platform.Models.DataModels;
using ValdaDor.Mobile.Platform.Helpers;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.Car;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using Xamarin.Forms.Internals;

namespace ValdaDor.Mobile.Views.Profile.Car
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarListPage : ValdaDorPageBase<CarListViewModel>
    {
    }
}
