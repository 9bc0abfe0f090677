/*
 * Code-behind event handlers for the claim type page: one sets each step's icon from the view
 * model's step status and permissions, and the others pass a tapped step's type value to
 * SelectTypeStepCommand.
 */
using System;
using Prism.Commands;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.TypeStep;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.NewClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1506")]
    public partial class ClaimTypeSelectorPage : ValdaDorPageBase<ClaimTypeSelectorViewModel>
    {
        void SetStatusIcon(object sender, EventArgs e)
        {
            // A null Permissions or flag counts as enabled and a null status counts as Open; with
            // the flag false the icon is ComingSoon whatever the status.
            ViewModel!.CreditCardReconClaimStep.StepIcon = ViewModel?.Permissions?.IsCreditCardReconEnabled ?? true
                ? (ViewModel?.CreditCardReconClaimStep?.Status ?? TypeStepStatusType.Open) == TypeStepStatusType.Open ? ClaimStepIcons.Open : ClaimStepIcons.Locked
                : ClaimStepIcons.ComingSoon;

            // Forex has no permission check; any non-Open status shows Locked.
            ViewModel.ForexClaimStep.StepIcon = (ViewModel.ForexClaimStep.Status) == TypeStepStatusType.Open ? ClaimStepIcons.Open : ClaimStepIcons.Locked;
        }

        /// <summary>
        /// Runs even when the forex step is not Open.
        /// </summary>
        void OnClickView(object sender, EventArgs e) => ViewModel!.SelectTypeStepCommand.Execute(ViewModel.ForexClaimStep.TypeValue);

        void OnClickViewCreditCard(object sender, EventArgs e)
        {
            // Taps on a non-Open credit card step are ignored.
            if (ViewModel!.CreditCardReconClaimStep.Status == TypeStepStatusType.Open)
            {
                ViewModel.SelectTypeStepCommand.Execute(ViewModel.CreditCardReconClaimStep.TypeValue);
            }
        }
    }
}
