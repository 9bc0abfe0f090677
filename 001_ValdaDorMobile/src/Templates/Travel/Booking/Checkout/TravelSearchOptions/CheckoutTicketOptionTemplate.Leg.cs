/*
 * Builds the visual tree for one travel leg of a checkout ticket option in code. The tree is a
 * three-column grid: the left side shows the carrier name, origin, departure date and time. The
 * right side shows the flight number, destination, arrival date and time. The carrier logo sits in
 * the narrow middle column, and a centred bottom row shows the stop count and total duration. All
 * data arrives through bindings on paths relative to the grid's binding context. Styles, colours
 * and converters are resolved through ProvideStaticResource, which is given the element plus its
 * containers, innermost first, so the lookup can walk outward to resources held further up.
 */
using System.Linq;
using System.Reflection;
using ValdaDor.Mobile.Controls.General;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.TravelSearchOptions
{
	public partial class CheckoutTicketOptionTemplate : global::Syncfusion.XForms.Border.SfBorder
	{
		private sealed partial class LegTemplateLoader
		{
			/// <summary>
			/// Returns a brand-new grid on every call and caches nothing, so each templated item
			/// gets its own element tree and its own name scope.
			/// </summary>
			internal object LoadDataTemplate()
			{
				Grid grid = new Grid();
				// The scope is attached to the grid before any resource lookup because every
				// ProvideStaticResource call below receives it.
				NameScope nameScope = new NameScope();
				NameScope.SetNameScope(grid, nameScope);
				grid.Margin = new Thickness(10, 0, 10, 10);
				grid.BackgroundColor = Color.Transparent;
				// The fixed 35-unit middle column matches the logo size, and the two star columns
				// split what remains. For example, a 300-wide slot minus the 10+10 horizontal
				// margin leaves 280, and (280 - 35) / 2 gives 122.5 for each side column.
				grid.ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(35) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				};
				// Row 0 is a fixed 10-unit strip for the dashed line. Rows 1 to 5 size to content
				// and hold, in order: carrier and flight number, locations, dates, times, and the
				// duration line.
				grid.RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition { Height = new GridLength(10) },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				};
				// With no row spacing, the vertical gaps come only from each label's bottom
				// padding.
				grid.RowSpacing = 0;
				grid.VerticalOptions = LayoutOptions.FillAndExpand;

				HorizontalLineControl connectingLine = new HorizontalLineControl();
				Grid.SetRow(connectingLine, 0);
				Grid.SetColumn(connectingLine, 0);
				Grid.SetColumnSpan(connectingLine, 3);
				// The -10 horizontal margin cancels the grid's own 10-unit side margins, so the
				// dashed line reaches the container's edges.
				connectingLine.Margin = new Thickness(-10, 0, -10, 0);
				// Hiding the line does not reclaim its space, because row 0 keeps its fixed height
				// of 10.
				connectingLine.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowConnectingLegLine"));
				// The element is listed before its grid so the resource search starts at the
				// element and moves outward. A resource of another type would make the cast throw.
				connectingLine.Style = (Style)ProvideStaticResource("ValdaDor.Mobile.Controls.Line.Horizontal.Dash.Dark", VisualElement.StyleProperty, nameScope, connectingLine, grid);
				connectingLine.VerticalOptions = LayoutOptions.Start;
				grid.Children.Add(connectingLine);

				Label carrierLabel = new Label();
				Grid.SetRow(carrierLabel, 1);
				Grid.SetColumn(carrierLabel, 0);
				Grid.SetColumnSpan(carrierLabel, 1);
				carrierLabel.Padding = new Thickness(0, 0, 10, 5);
				carrierLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
				carrierLabel.HorizontalTextAlignment = TextAlignment.Start;
				carrierLabel.Style = (Style)ProvideStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold", VisualElement.StyleProperty, nameScope, carrierLabel, grid);
				carrierLabel.SetBinding(Label.TextProperty, new Binding("Carrier.Name"));
				carrierLabel.VerticalOptions = LayoutOptions.Start;
				grid.Children.Add(carrierLabel);

				Label flightNumberLabel = new Label();
				Grid.SetRow(flightNumberLabel, 1);
				Grid.SetColumn(flightNumberLabel, 2);
				flightNumberLabel.Padding = new Thickness(0, 0, 0, 5);
				flightNumberLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
				flightNumberLabel.HorizontalTextAlignment = TextAlignment.End;
				flightNumberLabel.Style = (Style)ProvideStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold", VisualElement.StyleProperty, nameScope, flightNumberLabel, grid);
				// The "{0}" format turns FlightNumber into text through its ToString, whatever
				// type it has.
				flightNumberLabel.SetBinding(Label.TextProperty, new Binding("FlightNumber", stringFormat: "{0}"));
				flightNumberLabel.VerticalOptions = LayoutOptions.Start;
				grid.Children.Add(flightNumberLabel);

				Label startLocationLabel = new Label();
				Grid.SetRow(startLocationLabel, 2);
				Grid.SetColumn(startLocationLabel, 0);
				startLocationLabel.Padding = new Thickness(0, 0, 0, 5);
				startLocationLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				startLocationLabel.Style = (Style)ProvideStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold", VisualElement.StyleProperty, nameScope, startLocationLabel, grid);
				startLocationLabel.SetBinding(Label.TextProperty, new Binding("StartLocation.Name"));
				startLocationLabel.TextColor = (Color)ProvideStaticResource("ValdaDor.Color.GreenPrimary", Label.TextColorProperty, nameScope, startLocationLabel, grid);
				startLocationLabel.VerticalOptions = LayoutOptions.Start;
				startLocationLabel.VerticalTextAlignment = TextAlignment.Start;
				grid.Children.Add(startLocationLabel);

				// Each date and time stack holds a single label. Its horizontal orientation lets
				// the label size to its text rather than stretch.
				StackLayout startDateStack = new StackLayout();
				Grid.SetRow(startDateStack, 3);
				Grid.SetColumn(startDateStack, 0);
				startDateStack.Orientation = StackOrientation.Horizontal;
				Label startDateLabel = new Label();
				startDateLabel.Padding = new Thickness(0, 0, 0, 2);
				startDateLabel.Style = (Style)ProvideStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph", VisualElement.StyleProperty, nameScope, startDateLabel, startDateStack, grid);
				// "ddd, dd MMM" gives an abbreviated weekday, two-digit day and abbreviated month
				// name, formatted by the current culture.
				startDateLabel.SetBinding(Label.TextProperty, new Binding("Schedule.StartDate", stringFormat: "{0:ddd, dd MMM}"));
				startDateStack.Children.Add(startDateLabel);
				grid.Children.Add(startDateStack);

				StackLayout startTimeStack = new StackLayout();
				Grid.SetRow(startTimeStack, 4);
				Grid.SetColumn(startTimeStack, 0);
				startTimeStack.Margin = new Thickness(0, 0, 0, 0);
				startTimeStack.Orientation = StackOrientation.Horizontal;
				Label startTimeLabel = new Label();
				startTimeLabel.Padding = new Thickness(0, 0, 0, 2);
				startTimeLabel.Style = (Style)ProvideStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold", VisualElement.StyleProperty, nameScope, startTimeLabel, startTimeStack, grid);
				// The same StartDate value is bound a second time, here shown as 24-hour "HH:mm",
				// so the date and the time can sit on separate rows with different styles.
				startTimeLabel.SetBinding(Label.TextProperty, new Binding("Schedule.StartDate", stringFormat: "{0:HH:mm}"));
				startTimeLabel.TextColor = (Color)ProvideStaticResource("ValdaDor.Color.GreenPrimary", Label.TextColorProperty, nameScope, startTimeLabel, startTimeStack, grid);
				startTimeStack.Children.Add(startTimeLabel);
				grid.Children.Add(startTimeStack);

				StackLayout durationStack = new StackLayout();
				Grid.SetRow(durationStack, 5);
				Grid.SetColumn(durationStack, 0);
				// Spanning all three columns with CenterAndExpand centres the icon and duration
				// text across the whole leg, not just within the left column.
				Grid.SetColumnSpan(durationStack, 3);
				durationStack.Margin = new Thickness(0, 0, 0, 0);
				durationStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
				durationStack.Orientation = StackOrientation.Horizontal;

				Label durationIcon = new Label();
				durationIcon.HorizontalOptions = LayoutOptions.Center;
				durationIcon.HorizontalTextAlignment = TextAlignment.Center;
				durationIcon.Style = (Style)ProvideStaticResource("ValdaDor.Icons.Label.Charcoal.Medium", VisualElement.StyleProperty, nameScope, durationIcon, durationStack, grid);
				durationIcon.Text = "⏱";
				durationIcon.VerticalOptions = LayoutOptions.Center;
				durationIcon.VerticalTextAlignment = TextAlignment.Center;
				durationStack.Children.Add(durationIcon);

				Label durationLabel = new Label();
				FormattedString durationText = new FormattedString();
				durationLabel.Style = (Style)ProvideStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold", VisualElement.StyleProperty, nameScope, durationLabel, durationStack, grid);
				durationText.Spans.Add(new Span());

				// Binding.Converter is a plain CLR property, not a bindable property. The lookup's
				// target therefore has to be described by this PropertyInfo, fetched once and
				// reused for both converter lookups.
				PropertyInfo converterProperty = typeof(Binding).GetRuntimeProperty(nameof(Binding.Converter));

				Span stopsSpan = new Span();
				Binding stopsBinding = new Binding("NumberOfStops");
				// The chain passed for a converter runs from the binding through the span,
				// formatted string, label and stack to the grid. This lets the key be found in any
				// of their resources, checked nearest first.
				stopsBinding.Converter = (IValueConverter)ProvideStaticResource("FlightStopConverter", converterProperty, nameScope, stopsBinding, stopsSpan, durationText, durationLabel, durationStack, grid);
				stopsSpan.SetBinding(Span.TextProperty, stopsBinding);
				durationText.Spans.Add(stopsSpan);

				Span totalDurationSpan = new Span();
				// The converter produces the duration text first, and the " - {0}" format is then
				// applied to that result. The label therefore reads as the stop text followed by "
				// - " and the duration.
				Binding totalDurationBinding = new Binding("TotalDuration", stringFormat: " - {0}");
				totalDurationBinding.Converter = (IValueConverter)ProvideStaticResource("FlightDurationConverter", converterProperty, nameScope, totalDurationBinding, totalDurationSpan, durationText, durationLabel, durationStack, grid);
				totalDurationSpan.SetBinding(Span.TextProperty, totalDurationBinding);
				durationText.Spans.Add(totalDurationSpan);

				durationLabel.FormattedText = durationText;
				durationStack.Children.Add(durationLabel);
				grid.Children.Add(durationStack);

				// The logo spans rows 1 to 3 of the middle column, beside the carrier, location
				// and date rows. Its 35x35 request fits the fixed 35-unit column exactly.
				Image carrierLogo = new Image();
				Grid.SetRow(carrierLogo, 1);
				Grid.SetRowSpan(carrierLogo, 3);
				Grid.SetColumn(carrierLogo, 1);
				carrierLogo.HeightRequest = 35;
				carrierLogo.HorizontalOptions = LayoutOptions.CenterAndExpand;
				carrierLogo.SetBinding(Image.SourceProperty, new Binding("Carrier.Logo"));
				carrierLogo.VerticalOptions = LayoutOptions.StartAndExpand;
				carrierLogo.WidthRequest = 35;
				grid.Children.Add(carrierLogo);

				// Mirrors the start location label but aligns its text to the end, so the
				// destination reads flush against the right edge.
				Label endLocationLabel = new Label();
				Grid.SetRow(endLocationLabel, 2);
				Grid.SetColumn(endLocationLabel, 2);
				endLocationLabel.Padding = new Thickness(0, 0, 0, 5);
				endLocationLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				endLocationLabel.HorizontalTextAlignment = TextAlignment.End;
				endLocationLabel.Style = (Style)ProvideStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold", VisualElement.StyleProperty, nameScope, endLocationLabel, grid);
				endLocationLabel.SetBinding(Label.TextProperty, new Binding("EndLocation.Name"));
				endLocationLabel.TextColor = (Color)ProvideStaticResource("ValdaDor.Color.GreenPrimary", Label.TextColorProperty, nameScope, endLocationLabel, grid);
				endLocationLabel.VerticalOptions = LayoutOptions.Start;
				endLocationLabel.VerticalTextAlignment = TextAlignment.Start;
				grid.Children.Add(endLocationLabel);

				// EndAndExpand pushes the end date to the right edge of its column, mirroring the
				// left-aligned start date stack in row 3.
				StackLayout endDateStack = new StackLayout();
				Grid.SetRow(endDateStack, 3);
				Grid.SetColumn(endDateStack, 2);
				endDateStack.HorizontalOptions = LayoutOptions.EndAndExpand;
				endDateStack.Orientation = StackOrientation.Horizontal;
				Label endDateLabel = new Label();
				endDateLabel.Padding = new Thickness(0, 0, 0, 2);
				endDateLabel.Style = (Style)ProvideStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph", VisualElement.StyleProperty, nameScope, endDateLabel, endDateStack, grid);
				endDateLabel.SetBinding(Label.TextProperty, new Binding("Schedule.EndDate", stringFormat: "{0:ddd, dd MMM}"));
				endDateStack.Children.Add(endDateLabel);
				grid.Children.Add(endDateStack);

				StackLayout endTimeStack = new StackLayout();
				Grid.SetRow(endTimeStack, 4);
				Grid.SetColumn(endTimeStack, 2);
				endTimeStack.Margin = new Thickness(0, 0, 0, 0);
				endTimeStack.HorizontalOptions = LayoutOptions.EndAndExpand;
				endTimeStack.Orientation = StackOrientation.Horizontal;
				Label endTimeLabel = new Label();
				endTimeLabel.Padding = new Thickness(0, 0, 0, 2);
				endTimeLabel.Style = (Style)ProvideStaticResource("ValdaDor.Mobile.Controls.Label.Paragraph.Bold", VisualElement.StyleProperty, nameScope, endTimeLabel, endTimeStack, grid);
				// Same EndDate binding as the date row above, formatted as 24-hour time for row 4.
				endTimeLabel.SetBinding(Label.TextProperty, new Binding("Schedule.EndDate", stringFormat: "{0:HH:mm}"));
				endTimeLabel.TextColor = (Color)ProvideStaticResource("ValdaDor.Color.GreenPrimary", Label.TextColorProperty, nameScope, endTimeLabel, endTimeStack, grid);
				endTimeStack.Children.Add(endTimeLabel);
				grid.Children.Add(endTimeStack);

				return grid;
			}

			/// <summary>
			/// Resolves a StaticResource by key for one target property, the way XAML markup would.
			/// The callers cast the returned object to the type they need.
			/// </summary>
			private object ProvideStaticResource(string key, object targetProperty, INameScope nameScope, params object[] elements)
			{
				// Elements come before parentValues in the array, so the innermost object is
				// checked first and the outer values are searched last.
				SimpleValueTargetProvider valueTargetProvider = new SimpleValueTargetProvider(elements.Concat(parentValues).ToArray(), targetProperty, nameScope);
				XamlServiceProvider serviceProvider = new XamlServiceProvider();
				// One provider object serves both service interfaces. The extension thereby gets
				// the target chain and the name scope from the same place.
				serviceProvider.Add(typeof(IProvideValueTarget), valueTargetProvider);
				serviceProvider.Add(typeof(IReferenceProvider), valueTargetProvider);
				// A new extension is created for each lookup, so no key or state carries over
				// between calls.
				return new StaticResourceExtension { Key = key }.ProvideValue(serviceProvider);
			}
		}
	}
}
