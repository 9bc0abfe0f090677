/*
 * Loads its compiled XAML, then gives ApprovalFlows an item template built from
 * ApprovalFlowFieldTemplate.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplianceTemplate : StackLayout
    {
        #region Constructor

        public ComplianceTemplate()
        {
            InitializeComponent();
            // Runs after InitializeComponent so ApprovalFlows exists, and passes it and this
            // layout as parentValues to the field template.
            BindableLayout.SetItemTemplate(ApprovalFlows, new DataTemplate(new ApprovalFlowFieldTemplate { parentValues = new object[] { ApprovalFlows, this } }.LoadDataTemplate));
        }

        #endregion Constructor
    }
}
