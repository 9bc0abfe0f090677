/*
 * Builds this template's visual tree in code: a tappable bordered card holding a coloured header,
 * a selection area and a repeated list of ticket options. InitializeComponent first registers
 * value converters in the view's local resources and then creates every control, binding most
 * properties against the inherited BindingContext and two commands against an ancestor
 * FlightSelectionOverviewViewModel. FindStaticResource resolves style, colour and font keys by
 * checking local resources before application resources. Because the converters are registered
 * before any lookups, a local key would shadow an application key of the same name.
 */
using System;

using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Graphics;
using ValdaDor.Mobile.Platform.Converters.General;
using ValdaDor.Mobile.Platform.Converters.Steps;
using ValdaDor.Mobile.Platform.Converters.Visibility;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.Air;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Air.TicketSearchOption
{
	public partial class MultiCityTicketOptionGroupTemplate : ContentView
	{
		private void InitializeComponent ()
		{
			// All converter instances are shared by every binding below that names them, so one
			// instance serves several controls.
			var greaterThanZeroConverter = new GreaterThanZeroConverter ();
			var notNullValueToBoolConverter = new NotNullValueToBoolConverter ();
			var statusColourConverter = new CartStepStatusColourValueConverter ();
			var statusGradientConverter = new CartStepStatusGradientColourValueConverter ();
			var statusBackgroundConverter = new CartStepStatusBackgroundColourValueConverter ();
			var statusButtonConverter = new CartStepStatusButtonGradientColourValueConverter ();

			this.Resources.Add ("GreaterThanZeroConverter", greaterThanZeroConverter);
			this.Resources.Add ("NotNullValueToBoolConverter", notNullValueToBoolConverter);
			this.Resources.Add ("CartStepStatusColourValueConverter", statusColourConverter);
			this.Resources.Add ("CartStepStatusGradientColourValueConverter", statusGradientConverter);
			this.Resources.Add ("CartStepStatusBackgroundColourValueConverter", statusBackgroundConverter);

			// The four style properties are filled from application resources before the button's
			// Style binding is created, so the converter already holds its styles the first time
			// it converts a TicketStepStatus value.
			statusButtonConverter.CompleteButtonStyle = (Style)FindStaticResource ("ValdaDor.Mobile.Controls.Button.Default.Small");
			statusButtonConverter.ErrorButtonStyle = (Style)FindStaticResource ("ValdaDor.Mobile.Controls.Button.Error.Small");
			statusButtonConverter.LockedButtonStyle = (Style)FindStaticResource ("ValdaDor.Mobile.Controls.Button.Locked.Small");
			statusButtonConverter.OpenButtonStyle = (Style)FindStaticResource ("ValdaDor.Mobile.Controls.Button.Info");
			this.Resources.Add ("CartStepStatusButtonGradientColourValueConverter", statusButtonConverter);

			var border = new SfBorder ();
			// The card's background and border colour both follow TicketStepStatus, so the card
			// restyles whenever the status changes.
			border.SetBinding (SfBorder.BackgroundColorProperty, new Binding ("TicketStepStatus", BindingMode.OneWay, statusBackgroundConverter));
			border.SetBinding (SfBorder.BorderColorProperty, new Binding ("TicketStepStatus", BindingMode.OneWay, statusColourConverter));
			border.Style = (Style)FindStaticResource ("ValdaDor.Mobile.Controls.Card.Bordered");

			var tapGestureRecognizer = new TapGestureRecognizer ();
			// FindAncestorBindingContext walks up the visual tree to the first ancestor whose
			// BindingContext is a FlightSelectionOverviewViewModel, so the command comes from the
			// overview page's view model rather than from this item's context. The parameter on
			// the next line comes from the item's own context.
			tapGestureRecognizer.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("SelectFlightForTicketClickCommand", source: new RelativeBindingSource (RelativeBindingSourceMode.FindAncestorBindingContext, typeof (FlightSelectionOverviewViewModel))));
			tapGestureRecognizer.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("SegmentGuid"));
			border.GestureRecognizers.Add (tapGestureRecognizer);

			var contentLayout = new StackLayout ();

			var headerGrid = new Grid ();
			headerGrid.Margin = new Thickness (0, 0);
			headerGrid.Padding = new Thickness (0);
			headerGrid.Style = (Style)FindStaticResource ("ValdaDor.Mobile.Controls.Cells.Default.Spaced");
			headerGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			// Column 0 has a fixed width of 50 for the icon, and column 1 takes the remaining
			// width for the title.
			headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (50) });
			headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

			var gradientGrid = new Grid ();
			Grid.SetRow (gradientGrid, 0);
			Grid.SetColumn (gradientGrid, 0);
			// The gradient spans both columns of the single row, so it lies behind the icon and
			// the title. It is added to the grid before them, and later children draw on top.
			Grid.SetColumnSpan (gradientGrid, 2);
			gradientGrid.VerticalOptions = LayoutOptions.FillAndExpand;

			var gradientView = new SfGradientView ();
			gradientView.Margin = new Thickness (0);
			gradientView.SetBinding (SfGradientView.BackgroundBrushProperty, new Binding ("TicketStepStatus", converter: statusGradientConverter));
			gradientView.VerticalOptions = LayoutOptions.FillAndExpand;
			gradientGrid.Children.Add (gradientView);
			headerGrid.Children.Add (gradientGrid);

			var iconLabel = new Label ();
			Grid.SetRow (iconLabel, 0);
			Grid.SetColumn (iconLabel, 0);
			iconLabel.Padding = new Thickness (0, 10);
			iconLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
			iconLabel.HorizontalTextAlignment = TextAlignment.Center;
			iconLabel.Style = (Style)FindStaticResource ("ValdaDor.Icons.Label.White");
			iconLabel.Text = "\uE29A";
			iconLabel.VerticalOptions = LayoutOptions.FillAndExpand;
			iconLabel.VerticalTextAlignment = TextAlignment.Center;
			headerGrid.Children.Add (iconLabel);

			var titleLabel = new Label ();
			Grid.SetRow (titleLabel, 0);
			Grid.SetColumn (titleLabel, 1);
			titleLabel.Style = (Style)FindStaticResource ("ValdaDor.Mobile.Controls.Label.Paragraph.Bold");
			titleLabel.TextColor = (Color)FindStaticResource ("ValdaDor.Color.White");

			var formattedString = new FormattedString ();
			var ticketGroupSpan = new Span ();
			ticketGroupSpan.SetBinding (Span.TextProperty, new Binding ("TicketGroup.DisplayValue"));
			formattedString.Spans.Add (ticketGroupSpan);
			var routeSpan = new Span ();
			// The format wraps the route in parentheses with a leading space, so a Route of "A-B"
			// after a DisplayValue of "Ticket 1" reads "Ticket 1 (A-B)".
			routeSpan.SetBinding (Span.TextProperty, new Binding ("Route", stringFormat: " ({0})"));
			formattedString.Spans.Add (routeSpan);
			titleLabel.FormattedText = formattedString;
			headerGrid.Children.Add (titleLabel);
			contentLayout.Children.Add (headerGrid);

			var selectionLayout = new StackLayout ();

			var selectedLayout = new StackLayout ();
			selectedLayout.HorizontalOptions = LayoutOptions.CenterAndExpand;
			// The confirmation row's visibility is bound to SelectedTicket through
			// notNullValueToBoolConverter, so the check mark and text show or hide as the
			// selection changes.
			selectedLayout.SetBinding (VisualElement.IsVisibleProperty, new Binding ("SelectedTicket", converter: notNullValueToBoolConverter));
			selectedLayout.Orientation = StackOrientation.Horizontal;

			var checkLabel = new Label ();
			checkLabel.Margin = new Thickness (0, 0, 0, 5);
			checkLabel.HorizontalOptions = LayoutOptions.Fill;
			checkLabel.HorizontalTextAlignment = TextAlignment.Center;
			checkLabel.Style = (Style)FindStaticResource ("ValdaDor.Icons.Label.Charcoal");
			checkLabel.Text = "✓";
			// The check mark and the label after it take their colour from the same status
			// converter as the card border, so all three stay in step.
			checkLabel.SetBinding (Label.TextColorProperty, new Binding ("TicketStepStatus", BindingMode.OneWay, statusColourConverter));
			checkLabel.VerticalOptions = LayoutOptions.FillAndExpand;
			checkLabel.VerticalTextAlignment = TextAlignment.Center;
			selectedLayout.Children.Add (checkLabel);

			var selectedLabel = new Label ();
			selectedLabel.HorizontalOptions = LayoutOptions.Fill;
			selectedLabel.HorizontalTextAlignment = TextAlignment.Center;
			selectedLabel.Style = (Style)FindStaticResource ("ValdaDor.Mobile.Controls.Label.Paragraph.Bold");
			selectedLabel.Text = "Ticket selected";
			selectedLabel.SetBinding (Label.TextColorProperty, new Binding ("TicketStepStatus", BindingMode.OneWay, statusColourConverter));
			selectedLayout.Children.Add (selectedLabel);
			selectionLayout.Children.Add (selectedLayout);

			var selectButton = new SfButton ();
			selectButton.Margin = new Thickness (0, 10, 0, 10);
			selectButton.SetBinding (SfButton.BackgroundGradientProperty, new Binding ("TicketStepStatus", converter: statusGradientConverter));
			// The button and the card's tap gesture bind the same ancestor command with the same
			// SegmentGuid parameter, so both inputs trigger one action.
			selectButton.SetBinding (SfButton.CommandProperty, new Binding ("SelectFlightForTicketClickCommand", source: new RelativeBindingSource (RelativeBindingSourceMode.FindAncestorBindingContext, typeof (FlightSelectionOverviewViewModel))));
			selectButton.SetBinding (SfButton.CommandParameterProperty, new Binding ("SegmentGuid"));
			selectButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
			// Visibility depends on TotalSearchResults through greaterThanZeroConverter, while
			// Style, gradient and text each follow separate properties of the item.
			selectButton.SetBinding (VisualElement.IsVisibleProperty, new Binding ("TotalSearchResults", converter: greaterThanZeroConverter));
			selectButton.SetBinding (VisualElement.StyleProperty, new Binding ("TicketStepStatus", converter: statusButtonConverter));
			selectButton.SetBinding (SfButton.TextProperty, new Binding ("SelectButtonText"));
			selectButton.VerticalOptions = LayoutOptions.CenterAndExpand;

			var fontImageSource = new FontImageSource ();
			fontImageSource.FontFamily = (string)FindStaticResource ("ValdaDor.Mobile.Fonts.FontAwesome.Thin");
			fontImageSource.Glyph = "\uF072";
			fontImageSource.Color = (Color)FindStaticResource ("ValdaDor.Color.White");
			selectButton.ImageSource = fontImageSource;
			selectionLayout.Children.Add (selectButton);
			contentLayout.Children.Add (selectionLayout);

			var ticketOptionsLayout = new StackLayout ();
			// BindableLayout creates one child per element of TicketSearchOption, using the item
			// template set below.
			ticketOptionsLayout.SetBinding (BindableLayout.ItemsSourceProperty, new Binding ("TicketSearchOption"));
			var itemTemplate = new DataTemplate ();
			var templateLoader = new TicketOptionTemplateLoader ();
			// The loader receives this array and a reference to this view; it is given nothing
			// else before its method is attached.
			templateLoader.parentValues = new object[] { itemTemplate, ticketOptionsLayout, contentLayout, border, this };
			templateLoader.root = this;
			((Xamarin.Forms.Internals.IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
			BindableLayout.SetItemTemplate (ticketOptionsLayout, itemTemplate);
			contentLayout.Children.Add (ticketOptionsLayout);

			// The border wraps the whole stack, and the border becomes this view's content, so the
			// card's tap gesture covers the header, selection area and option list.
			border.Content = contentLayout;
			this.Content = border;
		}

		private object FindStaticResource (string key)
		{
			// Local Resources are checked first, and the application's resources are consulted
			// only when the local lookup fails. An OnPlatform<string> value is cast to string,
			// which yields the value for the running platform, so callers such as the font family
			// lookup receive a plain string.
			if (Resources.TryGetValue (key, out var value) || Application.Current.Resources.TryGetValue (key, out value))
				return value is OnPlatform<string> font ? (string)font : value;
			// A missing key fails fast with the key as the message instead of returning null, so a
			// bad cast or a null style never reaches a control.
			throw new System.Collections.Generic.KeyNotFoundException (key);
		}
	}
}
