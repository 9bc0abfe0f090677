/*
 * Code-behind for the claim type selector page; its constructor loads the compiled XAML layout on
 * a page base class typed to ClaimTypeSelectorViewModel.
 */
using System;
using ValdaDor.Mobile.Platform.Base.Command;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.NewClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimTypeSelectorPage : ValdaDorPageBase<ClaimTypeSelectorViewModel>
    {
        public ClaimTypeSelectorPage()
        {
            try
            {

                InitializeComponent();
            }
            catch (Exception ex)
            {
                // A bare throw passes any layout-loading exception on to the caller with its
                // original stack trace, so the constructor fails.
                throw;
            }
        }
    }
}
