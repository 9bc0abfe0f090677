/*
 * Builds a bordered fare card in code: a gradient header with title, total and currency, a bound
 * flight list and an indicator; tapping runs SelectFareClickCommand with the card's binding
 * context.
 */
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Graphics;
using System.Runtime.CompilerServices;
using ValdaDor.Mobile.Platform.Converters.General;
using ValdaDor.Mobile.Platform.Converters.Visibility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.FareOption
{
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	[global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Templates\\Travel\\Booking\\Air\\FareOption\\FareTemplate.xaml")]
	public partial class FareTemplate : Syncfusion.XForms.Border.SfBorder
	{
		public FareTemplate()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Style = GetResource<Style>("ValdaDor.Mobile.Controls.Card.Bordered");
			Resources.Add("BoolToYesNoConverter", new BoolToYesNoConverter());
			Resources.Add("InverseVisibilityValueConverter", new InverseVisibilityValueConverter());

			var selectFareTap = new TapGestureRecognizer();
			selectFareTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectFareClickCommand");
			selectFareTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
			GestureRecognizers.Add(selectFareTap);

			var layoutGrid = new Grid();
			layoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			layoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			layoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
			layoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
			layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// Header background gradient
			var headerBackground = new SfGradientView
			{
				Margin = new Thickness(0)
			};
			Grid.SetRow(headerBackground, 0);
			Grid.SetColumn(headerBackground, 0);
			Grid.SetColumnSpan(headerBackground, 3);
			var headerBrush = new SfLinearGradientBrush
			{
				StartPoint = new Point(0, 0),
				EndPoint = new Point(1, 1)
			};
			headerBrush.GradientStops.Add(new SfGradientStop
			{
				Offset = 0d,
				Color = GetResource<Color>("ValdaDor.Color.GreenPrimary")
			});
			headerBrush.GradientStops.Add(new SfGradientStop
			{
				Offset = 1d,
				Color = GetResource<Color>("ValdaDor.Color.GreenLight")
			});
			headerBackground.BackgroundBrush = headerBrush;
			layoutGrid.Children.Add(headerBackground);

			// Fare title
			var fareTitleLabel = new Label
			{
				Margin = new Thickness(5, 0),
				Padding = new Thickness(5),
				Style = GetResource<Style>("ValdaDor.Mobile.Controls.Label.SubHeading.Bold"),
				TextColor = GetResource<Color>("ValdaDor.Color.White"),
				VerticalOptions = LayoutOptions.CenterAndExpand,
				VerticalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(fareTitleLabel, 0);
			Grid.SetColumn(fareTitleLabel, 0);
			fareTitleLabel.SetBinding(Label.TextProperty, "FareTitle");
			layoutGrid.Children.Add(fareTitleLabel);

			// Total price and currency
			var priceLayout = new StackLayout
			{
				Padding = new Thickness(10),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(priceLayout, 0);
			Grid.SetColumn(priceLayout, 1);
			Grid.SetColumnSpan(priceLayout, 2);

			var totalLabel = new Label
			{
				Style = GetResource<Style>("ValdaDor.Mobile.Controls.Label.SubHeading.Bold"),
				TextColor = GetResource<Color>("ValdaDor.Color.White")
			};
			totalLabel.SetBinding(Label.TextProperty, "TotalFare.TotalIncl");
			priceLayout.Children.Add(totalLabel);

			var currencyFrame = new Frame
			{
				Padding = new Thickness(5),
				BackgroundColor = GetResource<Color>("ValdaDor.Color.White"),
				BorderColor = GetResource<Color>("ValdaDor.Color.GreenPrimary"),
				CornerRadius = 5f,
				HasShadow = false,
				VerticalOptions = LayoutOptions.Center
			};
			var currencyLabel = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Style = GetResource<Style>("ValdaDor.Mobile.Controls.Label.Paragraph.Bold"),
				TextColor = GetResource<Color>("ValdaDor.Color.GreenPrimary"),
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};
			currencyLabel.SetBinding(Label.TextProperty, "TotalFare.CurrencyCode");
			currencyFrame.Content = currencyLabel;
			priceLayout.Children.Add(currencyFrame);
			layoutGrid.Children.Add(priceLayout);

			// Flights of the fare
			var flightsLayout = new StackLayout
			{
				Margin = new Thickness(0, 0),
				Padding = new Thickness(0)
			};
			Grid.SetRow(flightsLayout, 1);
			Grid.SetColumn(flightsLayout, 0);
			Grid.SetColumnSpan(flightsLayout, 2);
			flightsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Flights");
			BindableLayout.SetItemTemplate(flightsLayout, new DataTemplate(LoadFlightTemplate));
			layoutGrid.Children.Add(flightsLayout);

			// Right angle indicator
			var indicatorLabel = new Label
			{
				Padding = new Thickness(0, 0, 10, 0),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				HorizontalTextAlignment = TextAlignment.End,
				Style = GetResource<Style>("ValdaDor.Mobile.Controls.Cells.Default.RightAngle"),
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(indicatorLabel, 1);
			Grid.SetColumn(indicatorLabel, 2);
			layoutGrid.Children.Add(indicatorLabel);

			Content = layoutGrid;
		}

		private T GetResource<T>(string key)
		{
			// Checks the card's own resources before the application's; a key found in neither
			// returns default(T).
			if (Resources.TryGetValue(key, out var value)
				|| (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
			{
				return (T)value;
			}

			return default(T);
		}
	}
}
