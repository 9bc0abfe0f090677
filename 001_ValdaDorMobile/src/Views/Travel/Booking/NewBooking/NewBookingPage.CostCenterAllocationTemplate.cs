/*
 * Builds the item template for cost center allocations: each item becomes a bold paragraph label
 * showing the item's display value, coloured by the third cart step's status on the page's view
 * model. LookupResource resolves the style and converter, checking page resources before
 * application resources.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Travel.Booking.NewBooking
{
    public partial class NewBookingPage: 
        ValdaDorPageBase<NewBookingViewModel>
    {
        private DataTemplate CreateCostCenterAllocationTemplate()
        {
            // The factory runs once per created item, so each item gets its own label and
            // bindings.
            return new DataTemplate
            (
                () =>
                {
                    var label = new Label
                    {
                        Style = (Style) LookupResource
                        (
                            "ValdaDor.Mobile.Controls.Label.Paragraph.Bold"
                        )
                    };

                    label.SetBinding
                    (
                        Label.TextProperty,
                        nameof(CostCenterAllocation.DisplayValue)
                    );

                    // Each item's binding context is its allocation, so the relative source climbs
                    // to the nearest ancestor context of type NewBookingViewModel to reach
                    // StepThree.Status.
                    label.SetBinding
                    (
                        Label.TextColorProperty,
                        new Binding
                        (
                            "StepThree.Status",
                            converter: (IValueConverter) LookupResource
                            (
                                "CartStepStatusColourValueConverter"
                            ),
                            source: new RelativeBindingSource
                            (
                                RelativeBindingSourceMode.FindAncestorBindingContext,
                                typeof(NewBookingViewModel)
                            )
                        )
                    );

                    return label;
                }
            );
        }

        /// <summary>
        /// A page resource hides an application resource with the same key; null comes back when
        /// neither dictionary has the key.
        /// </summary>
        private object LookupResource(string key)
        {
            if (Resources != null &&
                Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null &&
                Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
