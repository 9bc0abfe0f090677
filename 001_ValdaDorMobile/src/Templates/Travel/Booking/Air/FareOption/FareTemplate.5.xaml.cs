using Syncfusion.XForms.Border;
using ValdaDor.Mobile.Platform;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.FareOption
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FareTemplate : SfBorder
    {
    }
}
