using System.Runtime.ConstrainedExecution;
using ValdaDor.Mobile.Extensions;
using ValdaDor.Mobile.Models.Travel.Wrappers;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.FlightInformation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Bookings.Availability.FlightInformation;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Multiple;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep.Availability;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Travel.Booking;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Travel.Booking.Split;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Travel.Groups;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Travel.Guests;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Travel.Invoice;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using Xamarin.Forms;
using TServers = ValdaDor.Mobile.Platform.Enums.Shared.TimeServers;

namespace ValdaDor.Mobile.Views.Travel.Booking.NewBooking
{
    public partial class NewBookingPage : ValdaDorPageBase<NewBookingViewModel>
    {
        public NewBookingPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each use of the template builds a new bold paragraph label that shows the item's
        /// DisplayValue.
        /// </summary>
        private DataTemplate CreateTravellerTemplate()
        {
            return new DataTemplate(() =>
            {
                // The casts on FindResource results do not fail on a missing key, because a null
                // reference casts to null.
                var label = new Xamarin.Forms.Label
                {
                    Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold")
                };

                label.SetBinding(Xamarin.Forms.Label.TextProperty, "DisplayValue");
                // Text colour binds to the page's NewBookingViewModel, not to the traveller item,
                // so every name is coloured by the same first-step status.
                label.SetBinding(
                    Xamarin.Forms.Label.TextColorProperty,
                    new Binding(
                        "StepOne.Status",
                        converter: (IValueConverter)FindResource("CartStepStatusColourValueConverter"),
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(NewBookingViewModel))));

                return label;
            });
        }

        /// <summary>
        /// Page resources are checked first, then application resources; a key missing from both
        /// gives null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            object appValue = null;
            // Application.Current or its Resources may be null, in which case appValue stays null.
            Application.Current?.Resources?.TryGetValue(key, out appValue);
            return appValue;
        }
    }
}
