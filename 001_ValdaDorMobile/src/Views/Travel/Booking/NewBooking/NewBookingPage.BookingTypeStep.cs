/*
 * Builds the card view shown for each booking-type step, with an icon and a title bound to the
 * item's StepIcon and Title. The border and text colours come from the item's Status through a
 * converter. Tapping the card runs AddNewSectorClickCommand on the page's NewBookingViewModel,
 * passing the item's Sector. FindResource supplies the styles and the converter, looking in the
 * page's resources before the application's.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;
using Prism.Unity;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Travel.Booking.NewBooking
{
    public partial class NewBookingPage : ValdaDorPageBase<NewBookingViewModel>
    {
        public NewBookingPage() => InitializeComponent();

        /// <summary>
        /// Passing the method group lets the DataTemplate call the factory once per realised item,
        /// so each item gets its own border, gesture and labels rather than sharing one view.
        /// </summary>
        private DataTemplate CreateBookingTypeStepTemplate() => new DataTemplate(CreateBookingTypeStepView);

        private View CreateBookingTypeStepView()
        {
            // Resolved once per created view and reused by all three Status bindings below, so the
            // border, icon and title take the same colour for a given Status.
            var statusColourConverter = (IValueConverter)FindResource("TypeStepStatusColourValueConverter");

            var border = new SfBorder
            {
                Margin = new Thickness(5, 5)
            };
            border.SetBinding(SfBorder.BorderColorProperty, new Binding("Status", BindingMode.OneWay, statusColourConverter));
            border.CornerRadius = new Thickness(20);
            border.HasShadow = false;
            border.HorizontalOptions = LayoutOptions.Center;
            border.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Card.Bordered");
            border.VerticalOptions = LayoutOptions.Center;

            var tapGesture = new TapGestureRecognizer();
            // The item's BindingContext is the step, not the page view model, so the command is
            // looked up on the nearest ancestor whose binding context is a NewBookingViewModel.
            tapGesture.SetBinding(
                TapGestureRecognizer.CommandProperty,
                new Binding(
                    "AddNewSectorClickCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(NewBookingViewModel))));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Sector"));
            border.GestureRecognizers.Add(tapGesture);

            // One fixed 135-unit column; row 0 is 35 high for the icon, and row 1 sizes to the
            // title text.
            var grid = new Grid
            {
                Padding = new Thickness(5, 15),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(135) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(35) },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var iconLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindResource("ValdaDor.Icons.Label.Charcoal.Large")
            };
            Grid.SetRow(iconLabel, 0);
            iconLabel.SetBinding(Label.TextProperty, new Binding("StepIcon"));
            iconLabel.SetBinding(Label.TextColorProperty, new Binding("Status", BindingMode.OneWay, statusColourConverter));
            grid.Children.Add(iconLabel);

            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold")
            };
            Grid.SetRow(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            titleLabel.SetBinding(Label.TextColorProperty, new Binding("Status", BindingMode.OneWay, statusColourConverter));
            grid.Children.Add(titleLabel);

            border.Content = grid;
            return border;
        }

        /// <summary>
        /// Page resources win over application ones, so a key defined in both places uses the
        /// page's value.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // This yields null when there is no current Application or its resources, merged
            // ones included, lack the key.
            object appValue = null;
            Application.Current?.Resources.TryGetValue(key, out appValue);
            return appValue;
        }
    }
}
