/*
 * Code-behind for a StackLayout whose contents come from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Profile.CreditCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardDisplayTemplate : StackLayout
    {
        public CreditCardDisplayTemplate()
        {
            // Builds the markup's child views; named XAML elements stay null until this runs.
            InitializeComponent();
        }
    }
}
