/*
 * A list cell compiled from XAML, with no extra code-behind logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Approval.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApprovalViewCell : ViewCell
    {
		public ApprovalViewCell ()
		{
			// Builds the cell's views from the paired XAML markup.
			InitializeComponent ();
		}
    }
}
