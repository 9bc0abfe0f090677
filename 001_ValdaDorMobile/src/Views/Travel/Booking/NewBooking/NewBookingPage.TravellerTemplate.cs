/*
 * Builds the row template for a list of travellers on the new booking page: each row is a bold
 * label showing the item's DisplayValue, coloured by the booking view model's first-step status
 * through a converter.
 */
using System.Runtime.ConstrainedExecution;
using ValdaDor.Mobile.Extensions;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Travel.Booking;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.Travel.Booking.NewBooking
{
    public partial class NewBookingPage : ValdaDorPageBase<NewBookingViewModel>
    {
        private DataTemplate CreateTravellerTemplate()
        {
            // The factory runs once for each row created, so every row gets its own label and its
            // own resource lookups.
            return new DataTemplate(() =>
            {
                var label = new Xamarin.Forms.Label
                {
                    Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold")
                };

                label.SetBinding(Xamarin.Forms.Label.TextProperty, "DisplayValue");
                // The relative source climbs to the nearest ancestor whose binding context is a
                // NewBookingViewModel, so the colour follows the page's step status rather than
                // the row item.
                label.SetBinding(
                    Xamarin.Forms.Label.TextColorProperty,
                    new Binding(
                        "StepOne.Status",
                        converter: (IValueConverter)FindResource("CartStepStatusColourValueConverter"),
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(NewBookingViewModel))));

                return label;
            });
        }
    }
}
