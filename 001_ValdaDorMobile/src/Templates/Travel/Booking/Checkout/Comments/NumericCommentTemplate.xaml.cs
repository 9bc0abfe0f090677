/*
 * Defines a Syncfusion text input layout whose content is declared in its paired XAML, which is
 * compiled at build time.
 */
namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Comments
{
    using Syncfusion.XForms.TextInputLayout;

    using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;

    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumericCommentTemplate : SfTextInputLayout
    {
        public NumericCommentTemplate()
        {
            // Builds the elements declared in the XAML; without this call the layout stays empty.
            this.InitializeComponent();
        }
    }
}
