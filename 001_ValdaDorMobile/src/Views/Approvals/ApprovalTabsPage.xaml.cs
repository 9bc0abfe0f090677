/*
 * Code-behind for a compiled XAML page; its constructor only builds the markup-defined content.
 */
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Approvals;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ApprovalTabsPage
{
    public ApprovalTabsPage()
    {
        InitializeComponent();
    }
}
