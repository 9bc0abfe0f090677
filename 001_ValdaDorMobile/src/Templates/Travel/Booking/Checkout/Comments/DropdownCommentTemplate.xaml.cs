using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Comments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DropdownCommentTemplate : SfTextInputLayout
    {
        /// <summary>
        /// A comment answered from a list of options; compiled bindings expect a
        /// TravelCommentValidatableObject as the binding context.
        /// </summary>
        public DropdownCommentTemplate()
        {
            InitializeComponent();
        }
    }
}
