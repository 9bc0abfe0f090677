using Prism.Ioc;
using Syncfusion.XForms.ProgressBar;
using ValdaDor.Mobile.Abstractions.Binders;
using ValdaDor.Mobile.Behaviors;
using ValdaDor.Mobile.Models.Constants;
using ValdaDor.Mobile.Platform.Models;
using ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Flight;
using ValdaDor.Mobile.Platform.Models.DataModels.Booking;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Services;
using ValdaDor.Mobile.Repository.Models.Configuration.Query;
using ValdaDor.Mobile.Repository.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiCityFlightSearchTemplate : StackLayout
    {
    }
}
