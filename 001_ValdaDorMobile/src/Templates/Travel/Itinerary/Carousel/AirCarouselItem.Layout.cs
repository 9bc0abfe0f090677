
/*
 * Builds the air itinerary carousel card in code: a route grid, a line, a passenger, terminal and
 * booking grid, a shorter line, and a confirmation number whose tap runs a command from an
 * ancestor HomeViewModel. Styles, colours and brushes are looked up from shared resources by key.
 */
using Syncfusion.XForms.Cards;

using ValdaDor.Mobile.Platform.ViewModels.General;

using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Itinerary.Carousel
{
    public partial class AirCarouselItem : SfCardView 
    {
        private static T FindResource<T>(string key)
        {
            return (T) global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>(key);
        }

        private static Brush FindBrush(string key)
        {
            var value = global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>(key);
            // A resource stored as a Color is wrapped in a SolidColorBrush; any other non-Brush
            // value fails the cast.
            return value as Brush ?? new SolidColorBrush((Color) value);
        }

        private static Label CreateLabel(string styleKey)
        {
            return new Label { Style = FindResource<Style>(styleKey) };
        }

        private static void Place(Grid grid, View view, int row, int column)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            grid.Children.Add(view);
        }

        private void InitializeComponent()
        {
            var micro = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            var medium = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

            BorderColor = FindResource<Color>("ValdaDor.Color.BluePrimary");
            BorderWidth = 2d;
            Style = FindResource<Style>("ValdaDor.Mobile.Controls.Card.Default");

            var root = new StackLayout { Padding = new Thickness(15, 10, 17, 0) };

            // Route, dates and times
            var routeGrid = new Grid();
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5, GridUnitType.Star) });
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5, GridUnitType.Star) });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var startStack = new StackLayout();
            var startCode = CreateLabel("ValdaDor.Mobile.Controls.Label.Heading.Bold");
            startCode.SetBinding(Label.TextProperty, "StartLocationCode");
            startStack.Children.Add(startCode);
            var startName = CreateLabel("ValdaDor.Mobile.Controls.Label.Paragraph");
            startName.FontSize = micro;
            startName.SetBinding(Label.TextProperty, "StartLocationName");
            startName.TextColor = FindResource<Color>("ValdaDor.Color.Grey60");
            startStack.Children.Add(startName);
            Place(routeGrid, startStack, 0, 0);

            var carrierLogo = new Image
            {
                Margin = new Thickness(0, -5, 0, 0),
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            carrierLogo.SetBinding(Image.SourceProperty, "FlightCarrierLogo");
            Place(routeGrid, carrierLogo, 0, 1);

            var endStack = new StackLayout { VerticalOptions = LayoutOptions.StartAndExpand };
            var endCode = CreateLabel("ValdaDor.Mobile.Controls.Label.Heading.Bold");
            endCode.HorizontalOptions = LayoutOptions.EndAndExpand;
            endCode.HorizontalTextAlignment = TextAlignment.End;
            endCode.SetBinding(Label.TextProperty, "EndLocationCode");
            endStack.Children.Add(endCode);
            var endName = CreateLabel("ValdaDor.Mobile.Controls.Label.Paragraph");
            endName.Padding = new Thickness(0, 0, 0, 10);
            endName.FontSize = micro;
            endName.HorizontalTextAlignment = TextAlignment.End;
            endName.SetBinding(Label.TextProperty, "EndLocationName");
            endName.TextColor = FindResource<Color>("ValdaDor.Color.Grey60");
            endStack.Children.Add(endName);
            Place(routeGrid, endStack, 0, 2);

            var startDateStack = new StackLayout();
            var startDate = CreateLabel("ValdaDor.Mobile.Controls.Label.SmallParagraph");
            startDate.SetBinding(Label.TextProperty, new Binding("ItemStartDate", stringFormat: "{0:dd MMM yyyy}"));
            startDate.TextColor = FindResource<Color>("ValdaDor.Color.Grey40");
            startDateStack.Children.Add(startDate);
            var startDay = CreateLabel("ValdaDor.Mobile.Controls.Label.SmallParagraph");
            startDay.FontSize = micro;
            startDay.SetBinding(Label.TextProperty, new Binding("ItemStartDate", stringFormat: "{0:dddd}"));
            startDay.TextColor = FindResource<Color>("ValdaDor.Color.Grey40");
            startDateStack.Children.Add(startDay);
            Place(routeGrid, startDateStack, 1, 0);

            var vendorName = CreateLabel("ValdaDor.Mobile.Controls.Label.SmallParagraph.Bold");
            vendorName.HorizontalOptions = LayoutOptions.CenterAndExpand;
            vendorName.HorizontalTextAlignment = TextAlignment.Center;
            vendorName.SetBinding(Label.TextProperty, "Vendor.Name");
            vendorName.VerticalOptions = LayoutOptions.StartAndExpand;
            vendorName.VerticalTextAlignment = TextAlignment.Start;
            Place(routeGrid, vendorName, 1, 1);

            var endDateStack = new StackLayout();
            var endDate = CreateLabel("ValdaDor.Mobile.Controls.Label.SmallParagraph");
            endDate.HorizontalOptions = LayoutOptions.EndAndExpand;
            endDate.HorizontalTextAlignment = TextAlignment.End;
            endDate.SetBinding(Label.TextProperty, new Binding("ItemEndDate", stringFormat: "{0:dd MMM yyyy}"));
            endDate.TextColor = FindResource<Color>("ValdaDor.Color.Grey40");
            endDateStack.Children.Add(endDate);
            var endDay = CreateLabel("ValdaDor.Mobile.Controls.Label.SmallParagraph");
            endDay.FontSize = micro;
            endDay.HorizontalOptions = LayoutOptions.EndAndExpand;
            endDay.HorizontalTextAlignment = TextAlignment.End;
            endDay.SetBinding(Label.TextProperty, new Binding("ItemEndDate", stringFormat: "{0:dddd}"));
            endDay.TextColor = FindResource<Color>("ValdaDor.Color.Grey40");
            endDateStack.Children.Add(endDay);
            Place(routeGrid, endDateStack, 1, 2);

            var startTime = CreateLabel("ValdaDor.Mobile.Controls.Label.Paragraph");
            startTime.FontSize = medium;
            startTime.SetBinding(Label.TextProperty, new Binding("ItemStartDate", stringFormat: "{0:HH:mm}"));
            startTime.VerticalOptions = LayoutOptions.CenterAndExpand;
            startTime.VerticalTextAlignment = TextAlignment.Center;
            Place(routeGrid, startTime, 2, 0);

            var flightNumber = CreateLabel("ValdaDor.Mobile.Controls.Label.SmallParagraph");
            flightNumber.HorizontalOptions = LayoutOptions.CenterAndExpand;
            flightNumber.HorizontalTextAlignment = TextAlignment.Center;
            flightNumber.SetBinding(Label.TextProperty, "FlightNumber");
            flightNumber.VerticalOptions = LayoutOptions.CenterAndExpand;
            flightNumber.VerticalTextAlignment = TextAlignment.Center;
            Place(routeGrid, flightNumber, 2, 1);

            var endTime = CreateLabel("ValdaDor.Mobile.Controls.Label.Paragraph");
            endTime.FontSize = medium;
            endTime.HorizontalOptions = LayoutOptions.EndAndExpand;
            endTime.HorizontalTextAlignment = TextAlignment.End;
            endTime.SetBinding(Label.TextProperty, new Binding("ItemEndDate", stringFormat: "{0:HH:mm}"));
            endTime.VerticalOptions = LayoutOptions.CenterAndExpand;
            endTime.VerticalTextAlignment = TextAlignment.Center;
            Place(routeGrid, endTime, 2, 2);

            root.Children.Add(routeGrid);

            root.Children.Add(new Line
            {
                Stroke = FindBrush("ValdaDor.Color.Grey40"),
                X2 = 318
            });

            // Passenger, terminal and ticket
            var detailsGrid = new Grid { Padding = new Thickness(1, 5) };
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.3, GridUnitType.Star) });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var passengerCaption = CreateLabel("ValdaDor.Mobile.Controls.Label.SmallParagraph");
            passengerCaption.HorizontalOptions = LayoutOptions.StartAndExpand;
            passengerCaption.HorizontalTextAlignment = TextAlignment.Start;
            passengerCaption.Text = "Passenger";
            passengerCaption.TextColor = FindResource<Color>("ValdaDor.Color.Grey60");
            passengerCaption.VerticalOptions = LayoutOptions.StartAndExpand;
            passengerCaption.VerticalTextAlignment = TextAlignment.Start;
            Place(detailsGrid, passengerCaption, 0, 0);

            var travellerName = CreateLabel("ValdaDor.Mobile.Controls.Label.Paragraph");
            travellerName.Margin = new Thickness(0, 5, 0, 0);
            travellerName.VerticalOptions = LayoutOptions.Center;
            travellerName.VerticalTextAlignment = TextAlignment.Center;
            travellerName.SetBinding(Label.TextProperty, "Traveller.Name");
            Place(detailsGrid, travellerName, 1, 0);

            var terminalCaption = CreateLabel("ValdaDor.Mobile.Controls.Label.SmallParagraph");
            terminalCaption.HorizontalOptions = LayoutOptions.CenterAndExpand;
            terminalCaption.HorizontalTextAlignment = TextAlignment.Center;
            terminalCaption.Text = "Terminal";
            terminalCaption.TextColor = FindResource<Color>("ValdaDor.Color.Grey60");
            terminalCaption.VerticalOptions = LayoutOptions.StartAndExpand;
            terminalCaption.VerticalTextAlignment = TextAlignment.Start;
            Place(detailsGrid, terminalCaption, 0, 1);

            var checkInTerminal = CreateLabel("ValdaDor.Mobile.Controls.Label.Paragraph");
            checkInTerminal.Margin = new Thickness(0, 5, 0, 0);
            checkInTerminal.HorizontalOptions = LayoutOptions.CenterAndExpand;
            checkInTerminal.HorizontalTextAlignment = TextAlignment.Center;
            checkInTerminal.SetBinding(Label.TextProperty, "CheckInTerminal");
            checkInTerminal.VerticalOptions = LayoutOptions.StartAndExpand;
            checkInTerminal.VerticalTextAlignment = TextAlignment.Start;
            Place(detailsGrid, checkInTerminal, 1, 1);

            var bookingCaption = CreateLabel("ValdaDor.Mobile.Controls.Label.SmallParagraph");
            bookingCaption.HorizontalOptions = LayoutOptions.EndAndExpand;
            bookingCaption.HorizontalTextAlignment = TextAlignment.End;
            bookingCaption.Text = "Booking Number";
            bookingCaption.TextColor = FindResource<Color>("ValdaDor.Color.Grey60");
            bookingCaption.VerticalOptions = LayoutOptions.StartAndExpand;
            bookingCaption.VerticalTextAlignment = TextAlignment.Start;
            Place(detailsGrid, bookingCaption, 0, 2);

            var ticketNumber = CreateLabel("ValdaDor.Mobile.Controls.Label.SmallParagraph");
            ticketNumber.Margin = new Thickness(0, 5, 0, 0);
            ticketNumber.HorizontalOptions = LayoutOptions.EndAndExpand;
            ticketNumber.HorizontalTextAlignment = TextAlignment.End;
            ticketNumber.SetBinding(Label.TextProperty, "TicketNumber");
            ticketNumber.VerticalOptions = LayoutOptions.StartAndExpand;
            ticketNumber.VerticalTextAlignment = TextAlignment.Start;
            Place(detailsGrid, ticketNumber, 1, 2);

            root.Children.Add(detailsGrid);

            var separatorStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };
            separatorStack.Children.Add(new Line
            {
                Stroke = FindBrush("ValdaDor.Color.Grey40"),
                X2 = 150
            });
            root.Children.Add(separatorStack);

            // Confirmation number
            var confirmationStack = new StackLayout { Padding = new Thickness(0, 5) };

            var confirmationCaption = CreateLabel("ValdaDor.Mobile.Controls.Label.SmallParagraph");
            confirmationCaption.HorizontalOptions = LayoutOptions.CenterAndExpand;
            confirmationCaption.HorizontalTextAlignment = TextAlignment.Center;
            confirmationCaption.Text = "Confirmation Number";
            confirmationCaption.TextColor = FindResource<Color>("ValdaDor.Color.Grey60");
            confirmationStack.Children.Add(confirmationCaption);

            var confirmationNumber = CreateLabel("ValdaDor.Mobile.Controls.Label.Paragraph");
            confirmationNumber.HorizontalOptions = LayoutOptions.CenterAndExpand;
            confirmationNumber.HorizontalTextAlignment = TextAlignment.Center;
            confirmationNumber.SetBinding(Label.TextProperty, "ConfirmationNumber");

            var copyTap = new TapGestureRecognizer();
            copyTap.Tapped += TapGestureRecognizer_OnTapped;
            copyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                "CopyConfirmationNumberClickCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(HomeViewModel))));
            copyTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "ConfirmationNumber");
            confirmationNumber.GestureRecognizers.Add(copyTap);
            confirmationStack.Children.Add(confirmationNumber);

            root.Children.Add(confirmationStack);

            Content = root;
        }
    }
}
