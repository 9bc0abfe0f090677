/*
 * Defines a list cell whose layout comes from its paired XAML, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllowanceTemplateViewCell : ViewCell
    {
        public AllowanceTemplateViewCell()
        {
            // Builds the controls declared in the XAML; without this call the cell has no content.
            InitializeComponent();
        }
    }
}
