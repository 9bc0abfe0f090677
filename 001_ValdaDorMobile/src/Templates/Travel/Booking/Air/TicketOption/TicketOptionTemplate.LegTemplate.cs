/*
 * Builds in code the view for one flight leg of a ticket option. It is a three-column grid: the
 * two outer star columns hold departure and arrival details, and the fixed 35-unit middle column
 * holds the carrier logo. Every label, span and image binds by path to the binding context, so the
 * grid shows data only once a context with those paths is set. Styles, colours and converters come
 * through FindResource. It throws for any missing key, so each key used here must exist in
 * parentValues or the application resources before LoadDataTemplate runs.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Controls.General;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketOption
{
    public partial class TicketOptionTemplate : global::Syncfusion.XForms.Border.SfBorder
    {
        private sealed partial class LegTemplate
        {
            /// <summary>
            /// Each call builds a fresh Grid and its children, so legs never share controls; the
            /// caller receives it typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                grid.Margin = new Thickness(10, 0, 10, 10);
                grid.BackgroundColor = Color.Transparent;
                // The two star columns split the leftover width equally. With a 35-unit middle
                // column, the departure and arrival sides stay mirror images whatever the screen
                // width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Row 0 is a fixed 10-unit strip for the connecting line. Rows 1 to 4 are carrier
                // and flight number, locations, dates and times. Row 5 is the stops and duration
                // line spanning all three columns.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Zero spacing lets the auto rows sit flush, so the gaps come only from each
                // label's bottom padding.
                grid.RowSpacing = 0;
                grid.VerticalOptions = LayoutOptions.FillAndExpand;

                var connectingLine = new HorizontalLineControl();
                Grid.SetRow(connectingLine, 0);
                Grid.SetColumn(connectingLine, 0);
                Grid.SetColumnSpan(connectingLine, 3);
                // The -10 side margins cancel the grid's own 10-unit side margins, so the dashed
                // line runs the full outer width while the text keeps its inset.
                connectingLine.Margin = new Thickness(-10, 0, -10, 0);
                // Visibility follows ShowConnectingLegLine. When it is false, the line is hidden,
                // but row 0 keeps its fixed 10-unit height.
                connectingLine.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowConnectingLegLine"));
                connectingLine.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Line.Horizontal.Dash.Dark");
                connectingLine.VerticalOptions = LayoutOptions.Start;
                grid.Children.Add(connectingLine);

                var carrierLabel = new Label();
                Grid.SetRow(carrierLabel, 1);
                Grid.SetColumn(carrierLabel, 0);
                // Confining the carrier name to column 0 keeps long names from running under the
                // logo in column 1.
                Grid.SetColumnSpan(carrierLabel, 1);
                carrierLabel.Padding = new Thickness(0, 0, 10, 5);
                carrierLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                carrierLabel.HorizontalTextAlignment = TextAlignment.Start;
                carrierLabel.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold");
                carrierLabel.SetBinding(Label.TextProperty, new Binding("Carrier.Name"));
                carrierLabel.VerticalOptions = LayoutOptions.Start;
                grid.Children.Add(carrierLabel);

                var flightNumberLabel = new Label();
                Grid.SetRow(flightNumberLabel, 1);
                Grid.SetColumn(flightNumberLabel, 2);
                flightNumberLabel.Padding = new Thickness(0, 0, 0, 5);
                flightNumberLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                flightNumberLabel.HorizontalTextAlignment = TextAlignment.End;
                flightNumberLabel.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold");
                // The "{0}" format turns FlightNumber into display text whatever its type.
                flightNumberLabel.SetBinding(Label.TextProperty, new Binding("FlightNumber", stringFormat: "{0}"));
                flightNumberLabel.VerticalOptions = LayoutOptions.Start;
                grid.Children.Add(flightNumberLabel);

                var startLocationLabel = new Label();
                Grid.SetRow(startLocationLabel, 2);
                Grid.SetColumn(startLocationLabel, 0);
                startLocationLabel.Padding = new Thickness(0, 0, 0, 5);
                startLocationLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                startLocationLabel.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold");
                startLocationLabel.SetBinding(Label.TextProperty, new Binding("StartLocation.Name"));
                startLocationLabel.TextColor = (Color)FindResource("ValdaDor.Color.GreenPrimary");
                startLocationLabel.VerticalOptions = LayoutOptions.Start;
                startLocationLabel.VerticalTextAlignment = TextAlignment.Start;
                grid.Children.Add(startLocationLabel);

                // A horizontal StackLayout wraps the single date label, so extra items could sit
                // beside it without changing the grid rows.
                var startDateLayout = new StackLayout();
                Grid.SetRow(startDateLayout, 3);
                Grid.SetColumn(startDateLayout, 0);
                startDateLayout.Orientation = StackOrientation.Horizontal;
                var startDateLabel = new Label();
                startDateLabel.Padding = new Thickness(0, 0, 0, 2);
                startDateLabel.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph");
                // Date-only format: abbreviated weekday, two-digit day and abbreviated month, in
                // the current culture.
                startDateLabel.SetBinding(Label.TextProperty, new Binding("Schedule.StartDate", stringFormat: "{0:ddd, dd MMM}"));
                startDateLayout.Children.Add(startDateLabel);
                grid.Children.Add(startDateLayout);

                var startTimeLayout = new StackLayout();
                Grid.SetRow(startTimeLayout, 4);
                Grid.SetColumn(startTimeLayout, 0);
                startTimeLayout.Margin = new Thickness(0, 0, 0, 0);
                startTimeLayout.Orientation = StackOrientation.Horizontal;
                var startTimeLabel = new Label();
                startTimeLabel.Padding = new Thickness(0, 0, 0, 2);
                startTimeLabel.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold");
                // Same StartDate source as the row above, but a 24-hour time format, so a 2:05 pm
                // departure shows as 14:05.
                startTimeLabel.SetBinding(Label.TextProperty, new Binding("Schedule.StartDate", stringFormat: "{0:HH:mm}"));
                startTimeLabel.TextColor = (Color)FindResource("ValdaDor.Color.GreenPrimary");
                startTimeLayout.Children.Add(startTimeLabel);
                grid.Children.Add(startTimeLayout);

                var durationLayout = new StackLayout();
                Grid.SetRow(durationLayout, 5);
                Grid.SetColumn(durationLayout, 0);
                // Spanning all three columns with CenterAndExpand centres the icon and summary
                // under the whole leg rather than under one side.
                Grid.SetColumnSpan(durationLayout, 3);
                durationLayout.Margin = new Thickness(0, 0, 0, 0);
                durationLayout.HorizontalOptions = LayoutOptions.CenterAndExpand;
                durationLayout.Orientation = StackOrientation.Horizontal;

                var durationIconLabel = new Label();
                durationIconLabel.HorizontalOptions = LayoutOptions.Center;
                durationIconLabel.HorizontalTextAlignment = TextAlignment.Center;
                durationIconLabel.Style = (Style)FindResource("ValdaDor.Icons.Label.Charcoal.Medium");
                // The glyph's look depends on the icon label style found through FindResource.
                durationIconLabel.Text = "⏱";
                durationIconLabel.VerticalOptions = LayoutOptions.Center;
                durationIconLabel.VerticalTextAlignment = TextAlignment.Center;
                durationLayout.Children.Add(durationIconLabel);

                var durationLabel = new Label();
                durationLabel.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold");
                // The spans render in the order added: an unbound empty span, then the stops text,
                // then the duration. Reordering the Add calls reorders the text.
                var durationText = new FormattedString();
                durationText.Spans.Add(new Span());
                var stopsSpan = new Span();
                // FlightStopConverter turns the numeric NumberOfStops into the text shown, and no
                // string format is applied.
                stopsSpan.SetBinding(Span.TextProperty, new Binding("NumberOfStops", converter: (IValueConverter)FindResource("FlightStopConverter")));
                durationText.Spans.Add(stopsSpan);
                var totalDurationSpan = new Span();
                // The binding converts TotalDuration first, then applies " - {0}". If the stop
                // converter returned "1 stop" and the duration converter "2h 30m", the label would
                // read "1 stop - 2h 30m".
                totalDurationSpan.SetBinding(Span.TextProperty, new Binding("TotalDuration", converter: (IValueConverter)FindResource("FlightDurationConverter"), stringFormat: " - {0}"));
                durationText.Spans.Add(totalDurationSpan);
                durationLabel.FormattedText = durationText;
                durationLayout.Children.Add(durationLabel);
                grid.Children.Add(durationLayout);

                // Spanning rows 1 to 3 in the middle column places the logo between carrier,
                // location and date text on both sides, not inside any single row.
                var carrierLogo = new Image();
                Grid.SetRow(carrierLogo, 1);
                Grid.SetRowSpan(carrierLogo, 3);
                Grid.SetColumn(carrierLogo, 1);
                // A 35 by 35 request matches the 35-unit middle column, so the logo fills its
                // column without widening it.
                carrierLogo.HeightRequest = 35;
                carrierLogo.HorizontalOptions = LayoutOptions.CenterAndExpand;
                carrierLogo.SetBinding(Image.SourceProperty, new Binding("Carrier.Logo"));
                carrierLogo.VerticalOptions = LayoutOptions.StartAndExpand;
                carrierLogo.WidthRequest = 35;
                grid.Children.Add(carrierLogo);

                // Mirrors the start location in column 2, with end alignment so the arrival side
                // reads from the right edge.
                var endLocationLabel = new Label();
                Grid.SetRow(endLocationLabel, 2);
                Grid.SetColumn(endLocationLabel, 2);
                endLocationLabel.Padding = new Thickness(0, 0, 0, 5);
                endLocationLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                endLocationLabel.HorizontalTextAlignment = TextAlignment.End;
                endLocationLabel.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold");
                endLocationLabel.SetBinding(Label.TextProperty, new Binding("EndLocation.Name"));
                endLocationLabel.TextColor = (Color)FindResource("ValdaDor.Color.GreenPrimary");
                endLocationLabel.VerticalOptions = LayoutOptions.Start;
                endLocationLabel.VerticalTextAlignment = TextAlignment.Start;
                grid.Children.Add(endLocationLabel);

                var endDateLayout = new StackLayout();
                Grid.SetRow(endDateLayout, 3);
                Grid.SetColumn(endDateLayout, 2);
                // EndAndExpand pushes the arrival date and time layouts to the right of column 2.
                // The departure layouts keep the default fill and start on the left.
                endDateLayout.HorizontalOptions = LayoutOptions.EndAndExpand;
                endDateLayout.Orientation = StackOrientation.Horizontal;
                var endDateLabel = new Label();
                endDateLabel.Padding = new Thickness(0, 0, 0, 2);
                endDateLabel.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph");
                endDateLabel.SetBinding(Label.TextProperty, new Binding("Schedule.EndDate", stringFormat: "{0:ddd, dd MMM}"));
                endDateLayout.Children.Add(endDateLabel);
                grid.Children.Add(endDateLayout);

                var endTimeLayout = new StackLayout();
                Grid.SetRow(endTimeLayout, 4);
                Grid.SetColumn(endTimeLayout, 2);
                endTimeLayout.Margin = new Thickness(0, 0, 0, 0);
                endTimeLayout.HorizontalOptions = LayoutOptions.EndAndExpand;
                endTimeLayout.Orientation = StackOrientation.Horizontal;
                var endTimeLabel = new Label();
                endTimeLabel.Padding = new Thickness(0, 0, 0, 2);
                endTimeLabel.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold");
                endTimeLabel.SetBinding(Label.TextProperty, new Binding("Schedule.EndDate", stringFormat: "{0:HH:mm}"));
                endTimeLabel.TextColor = (Color)FindResource("ValdaDor.Color.GreenPrimary");
                endTimeLayout.Children.Add(endTimeLabel);
                grid.Children.Add(endTimeLayout);

                // The grid is returned with all bindings set but no binding context. The caller's
                // context supplies the data.
                return grid;
            }

            /// <summary>
            /// FindResource resolves a key the way a static resource lookup would. LoadDataTemplate
            /// casts the result directly, so a value of the wrong type throws InvalidCastException
            /// at that cast.
            /// </summary>
            private object FindResource(string key)
            {
                // Entries are checked in enumeration order and the first match wins. An earlier
                // entry therefore overrides a later one and the application dictionary. Entries
                // that are not VisualElements, or have no Resources, are skipped.
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                // Application resources are the last fallback. When Application.Current is null,
                // the lookup falls straight through to the exception.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;
                // A missing key fails loudly here instead of returning null. A null return would
                // make the later Color unboxing throw NullReferenceException, or leave the Style
                // casts applying nothing.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
