/*
 * Binds the view model's allocations to a list when the page appears, shows a placeholder when
 * there are none, sizes the list to hold every row, and then runs the base setup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Constants;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseClaimPage : ValdaDorPageBase<ExpenseClaimViewModel>
    {
        protected override async Task OnAppearingSetupAsync()
        {
            // A null Allocations gives a null collection, which later shows the placeholder and
            // skips binding.
            var allocationsCollection = ViewModel.Allocations == null ? null : new[] { ViewModel.Allocations }.Flatten();

            AllocationListPlaceholder.IsVisible = allocationsCollection == null || !allocationsCollection.Any();

            if (GuardHelpers.IsNull(allocationsCollection))
            {
                await base.OnAppearingSetupAsync();
                return;
            }

            // Clearing first makes the list drop its old items before rebinding.
            AllocationList.ItemsSource = null;
            AllocationList.ItemsSource = allocationsCollection;

            // The height is one template row's height times the item count, so 3 rows of height 40
            // request 120.
            AllocationList.HeightRequest = (AllocationList.ItemTemplate.CreateContent() as View).HeightRequest * allocationsCollection.Count();

            await base.OnAppearingSetupAsync();
        }
    }
}
