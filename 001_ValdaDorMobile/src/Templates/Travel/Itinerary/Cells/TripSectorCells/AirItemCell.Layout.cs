/*
 * Builds a flight card for an itinerary item in code: a status label coloured from a hex string,
 * origin and destination around the carrier logo, then departure and arrival dates, times, carrier
 * name and flight number. Each child is bound by path to the stack's binding context, so the card
 * stays blank until that context holds the flight data. BuildFlightLayout adds children in display
 * order, using CreateBoundLabel and the nested converter for the bindings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Cells.TripSectorCells
{
    public partial class AirItemCell : StackLayout
    {
        /// <summary>
        /// Composite formats used as Binding.StringFormat, letting one date value show as day,
        /// abbreviated month and year, or as 24-hour time.
        /// </summary>
        private const string DateFormat = "{0:dd MMM yyyy}";
        private const string TimeFormat = "{0:HH:mm}";

        private void BuildFlightLayout()
        {
            var statusLabel = new Label();
            statusLabel.SetBinding(Label.TextColorProperty, new Binding("Status.Colour", converter: new HexColourConverter()));
            statusLabel.SetBinding(Label.TextProperty, "Status.Description");
            Children.Add(statusLabel);

            Children.Add(CreateBoundLabel("Flight.StartLocation.Code"));
            Children.Add(CreateBoundLabel("Flight.StartLocation.Name"));

            var carrierLogo = new Image();
            carrierLogo.SetBinding(Image.SourceProperty, "Flight.Carrier.Logo");
            Children.Add(carrierLogo);

            Children.Add(CreateBoundLabel("Flight.EndLocation.Code"));
            Children.Add(CreateBoundLabel("Flight.EndLocation.Name"));

            Children.Add(CreateBoundLabel("Flight.Schedule.StartDate", DateFormat));
            Children.Add(CreateBoundLabel("Flight.Schedule.StartDate", TimeFormat));
            Children.Add(CreateBoundLabel("Flight.Carrier.Name"));
            Children.Add(CreateBoundLabel("Flight.Schedule.EndDate", DateFormat));
            Children.Add(CreateBoundLabel("Flight.Schedule.EndDate", TimeFormat));

            // Start and end times are bound again here, flanking the flight number.
            Children.Add(CreateBoundLabel("Flight.Schedule.StartDate", TimeFormat));
            Children.Add(CreateBoundLabel("Flight.FullFlightNumber"));
            Children.Add(CreateBoundLabel("Flight.Schedule.EndDate", TimeFormat));
        }

        private static Label CreateBoundLabel(string path, string stringFormat = null)
        {
            var label = new Label();
            // A null stringFormat shows the bound value's default text.
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
            return label;
        }

        private class HexColourConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                var hex = value as string;
                // Null, whitespace or non-string values give Color.Default rather than reaching
                // Color.FromHex.
                return string.IsNullOrWhiteSpace(hex) ? Color.Default : Color.FromHex(hex);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // The binding is one-way, so edits never write back to the source.
                return Binding.DoNothing;
            }
        }
    }
}
