/*
 * Part of a partial ContentView that can build its layout at run time by parsing the markup tied
 * to this type and applying it to the current instance.
 */
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Expander;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Options;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Templates\\Travel\\Booking\\Air\\TicketSearchOption\\OneWayTicketSearchOptionTemplate.xaml")]
    public partial class OneWayTicketSearchOptionTemplate: ContentView
    {
        private void __InitComponentRuntime()
        {
            // LoadFromXaml builds the declared element tree onto this instance, so call it before
            // touching any element the markup declares.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption.OneWayTicketSearchOptionTemplate));
        }
    }
}
