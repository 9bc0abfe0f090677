using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Framework.Helpers;
using ValdaDor.Mobile.Platform.Framework.Helpers;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Resources;
using ValdaDor.Mobile.Products.Air.Models.DataModels;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.FareOption
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FareTemplate : Syncfusion.XForms.Border.SfBorder
    {
    }
}
