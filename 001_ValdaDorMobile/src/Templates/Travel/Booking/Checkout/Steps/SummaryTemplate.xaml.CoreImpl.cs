/*
 * Code-behind for a StackLayout whose children come from XAML compiled at build time, loaded when
 * an instance is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdaDor.Mobile.Platform.Abstractions;


using ValdaDor.Mobile.Platform;
using ValdaDor.Mobile.Platform.Services;
using ValdaDor.Mobile.Platform.Models;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps {
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class SummaryTemplate : StackLayout {
        public SummaryTemplate() {
            // The XAML-generated method builds the children and sets any named-element fields;
            // without it the layout stays empty.
            InitializeComponent();
        }
    }
}
