/*
 * Builds the label that shows one cost centre on the new expense claim page. Its text binds to the
 * item's DisplayValue, and its colour binds to the step-three status of the nearest ancestor
 * NewExpenseClaimViewModel. FindResource supplies the style and converter by searching parent
 * elements first, then the application.
 */
using System.Collections.Generic;

using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.NewClaim;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.ExpenseClaims.NewClaim
{
    public partial class NewExpenseClaimPage : ValdaDorPageBase<NewExpenseClaimViewModel>
    {
        private sealed partial class CostCentreTemplate
        {
            internal object LoadDataTemplate()
            {
                var label = new Label
                {
                    Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold"),
                    Padding = new Thickness(0, 0, 10, 0)
                };

                label.SetBinding(Label.TextProperty, new Binding("DisplayValue"));
                // The colour source is the ancestor view model rather than the item, so every
                // cost-centre label recolours together when StepThree.Status changes.
                label.SetBinding(Label.TextColorProperty,
                                 new Binding(path: "StepThree.Status",
                                             converter: (IValueConverter)FindResource("CartStepStatusColourValueConverter"),
                                             source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(NewExpenseClaimViewModel))));

                return label;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    // Parents are searched in enumeration order, so the first element defining the
                    // key wins over later parents and over the application resources.
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                var application = Application.Current;
                if (application?.Resources != null && application.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                // This is reached only when no parent and no application dictionary holds the key,
                // so a missing style or converter stops template loading.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
