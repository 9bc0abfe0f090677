using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdvanceTemplateViewCell : ViewCell
    {
    }
}
