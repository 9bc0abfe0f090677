/*
 * Sets up the page for a new expense claim by binding properties inherited from the generic page
 * base to paths on the page's binding context. The constructor first loads the compiled XAML. It
 * then wires the step-four values (title, description, view flags, status and step number) and the
 * claim commands, so the base class can show the step's state and run the commands without further
 * code in the page.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.NewClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewExpenseClaimPage : ValdaDor.Mobile.Platform.Base.View.ValdaDorPageBase<NewExpenseClaimViewModel>
    {
        public NewExpenseClaimPage()
        {
            // Loads the compiled XAML markup before any bindings are attached to the page.
            InitializeComponent();
            // Paths are resolved against the page's BindingContext, so these bindings can be
            // created before a context is set and take values only once one is assigned.
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.TitleProperty, new Binding { Path = "StepFour.Title" });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.AdditionalInfoTitleProperty, new Binding { Path = "StepFour.Description" });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.ShowCompletedProperty, new Binding { Path = "StepFour.ShowCompletedView" });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.IsLockedProperty, new Binding { Path = "StepFour.IsLocked" });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.ShowOpenViewProperty, new Binding { Path = "StepFour.ShowOpenView" });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.StepFourStatusProperty, new Binding { Path = "StepFour.Status" });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.StepNumberProperty, new Binding { Path = "StepFour.StepNumber" });
            // This binding, the next one and the edit-claim binding below all read the same
            // command path, so one command serves the continue, edit-step and edit-claim actions.
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.ContinueClaimClickCommandProperty, new Binding { Path = "EditClaimClickCommand" });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.EditStepClickCommandProperty, new Binding { Path = "EditClaimClickCommand" });
            // All four status properties read the same path; this one and the next two are
            // one-way, so they only follow the source and never write back to it.
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.StepFourStatus1Property, new Binding { Path = "StepFour.Status", Mode = BindingMode.OneWay });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.StepFourStatus2Property, new Binding { Path = "StepFour.Status", Mode = BindingMode.OneWay });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.StepFourStatus3Property, new Binding { Path = "StepFour.Status", Mode = BindingMode.OneWay });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.StepFourStatus4Property, new Binding { Path = "StepFour.Status" });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.EditClaimClickCommandProperty, new Binding { Path = "EditClaimClickCommand" });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.CanCreateClaimProperty, new Binding { Path = "CanCreateClaim" });
            this.SetBinding(ValdaDorPageBase<NewExpenseClaimViewModel>.CreateClaimClickCommandProperty, new Binding { Path = "CreateClaimClickCommand" });
        }
    }
}
