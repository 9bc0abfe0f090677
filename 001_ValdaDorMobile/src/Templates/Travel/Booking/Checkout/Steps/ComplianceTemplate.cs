using Prism.Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
 namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Templates\\Travel\\Booking\\Checkout\\Steps\\ComplianceTemplate.xaml")]
    public partial class ComplianceTemplate : global::Xamarin.Forms.StackLayout
    {
    }
}
