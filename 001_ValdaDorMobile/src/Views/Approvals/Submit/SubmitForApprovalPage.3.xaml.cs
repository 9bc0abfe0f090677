/*
 * Links a control named SubmitForApproval to SubmitForApprovalViewModel by binding each of the
 * control's bindable properties to a view-model property path. Each path is resolved at runtime
 * against the control's binding context. Dotted paths such as NotesToApprover.Value reach into
 * child objects of the view model, so one view-model member can feed several control properties.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Approvals.Submit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Approvals.Submit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubmitForApprovalPage : ValdaDorPageBase<SubmitForApprovalViewModel>
    {
        public SubmitForApprovalPage()
        {
            // InitializeComponent builds the XAML elements and assigns the SubmitForApproval
            // field, so it must run before any SetBinding call or that field would still be null.
            InitializeComponent();

            // nameof makes the compiler check the top-level property name, so renaming it on the
            // view model updates the path.
            SubmitForApproval.SetBinding(TitleProperty,
                nameof(SubmitForApprovalViewModel.PageTitle));

            SubmitForApproval.SetBinding(HasBackButtonProperty,
                nameof(SubmitForApprovalViewModel.HasBackButton));

            SubmitForApproval.SetBinding(HasNavigationBarProperty,
                nameof(SubmitForApprovalViewModel.HasNavigationBar));

            SubmitForApproval.SetBinding(IsLoadingVisibleProperty,
                nameof(SubmitForApprovalViewModel.IsLoadingVisible));

            SubmitForApproval.SetBinding(IsNoContentVisibleProperty,
                nameof(SubmitForApprovalViewModel.IsNoContentVisible));

            SubmitForApproval.SetBinding(IsContentVisibleProperty,
                nameof(SubmitForApprovalViewModel.IsContentVisible));


            // Only Details is checked by nameof; the ".CartName" suffix is a plain string, so
            // renaming that member breaks the binding at runtime, not at build time.
            SubmitForApproval.SetBinding(CartNameProperty,
                nameof(SubmitForApprovalViewModel.Details) + ".CartName");

            SubmitForApproval.SetBinding(ErrorLayoutIsVisibleProperty,
                nameof(SubmitForApprovalViewModel.ShowErrorMessage));

            SubmitForApproval.SetBinding(ErrorTextProperty,
                nameof(SubmitForApprovalViewModel.ErrorMessage));


            // These six bindings all go through NotesToApprover, so when the view model replaces
            // that object and reports the change, all of them re-read from the new instance.
            SubmitForApproval.SetBinding(NotesToApproverErrorsProperty,
                nameof(SubmitForApprovalViewModel.NotesToApprover) + ".Errors");

            SubmitForApproval.SetBinding(NotesToApproverHasErrorsProperty,
                nameof(SubmitForApprovalViewModel.NotesToApprover) + ".HasErrors");

            SubmitForApproval.SetBinding(NotesToApproverInstructionsProperty,
                nameof(SubmitForApprovalViewModel.NotesToApprover) + ".Instructions");

            SubmitForApproval.SetBinding(NotesToApproverPlaceholderProperty,
                nameof(SubmitForApprovalViewModel.NotesToApprover) + ".Placeholder");

            SubmitForApproval.SetBinding(NotesToApproverTextProperty,
                nameof(SubmitForApprovalViewModel.NotesToApprover) + ".Value");

            SubmitForApproval.SetBinding(NotesToApproverValidationCommandProperty,
                nameof(SubmitForApprovalViewModel.NotesToApprover) + ".ValidationCommand");


            // ShowRequiredFlows also feeds RequiredFlowsBindingContextProperty below, so both
            // properties always receive the same value.
            SubmitForApproval.SetBinding(ApprovalSubmissionErrorsProperty,
                nameof(SubmitForApprovalViewModel.ShowRequiredFlows));
            

            SubmitForApproval.SetBinding(RequiredFlowsItemsSourceProperty,
                nameof(SubmitForApprovalViewModel.RequiredFlows));

            SubmitForApproval.SetBinding(RequiredFlowsBindingContextProperty,
                nameof(SubmitForApprovalViewModel.ShowRequiredFlows));

            SubmitForApproval.SetBinding(AdditionalFlowsItemsSourceProperty,
                nameof(SubmitForApprovalViewModel.AdditionalFlows));

            // ShowOptionFlows drives both the additional-flows context and the button visibility
            // below, so they change together.
            SubmitForApproval.SetBinding(AdditionalFlowsBindingContextProperty,
                nameof(SubmitForApprovalViewModel.ShowOptionFlows));

            SubmitForApproval.SetBinding(ButtonVisibleProperty,
                nameof(SubmitForApprovalViewModel.ShowOptionFlows));

            SubmitForApproval.SetBinding(SubmitApprovalBindingContextProperty,
                nameof(SubmitForApprovalViewModel.ShowSubmitApproval));
        }
    }
}
