/*
 * Builds the row view for each expense claim summary in the page's list as a code-built data
 * template. Each created view binds to the claim item it is given. The middle column shows the
 * name, the reference, the line-item count, the status and a travel marker. The right column shows
 * the last expense date, the total due and the currency. A shared converter turns the status's hex
 * colour string into the colour of both the side bar and the status text.
 */
using System;
using System.Globalization;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    public partial class ExpenseMenuListPage : ValdaDorPageBase<ExpenseMenuListViewModel>
    {
        /// <summary>
        /// One stateless converter instance is shared by every row the template creates.
        /// </summary>
        private static readonly IValueConverter StatusColourConverter = new HexColourConverter();

        /// <summary>
        /// Each access returns a new template, and its factory method runs once for each row view
        /// the list creates.
        /// </summary>
        private DataTemplate ClaimSummaryTemplate => new DataTemplate(CreateClaimSummaryView);

        private static View CreateClaimSummaryView()
        {
            var statusBar = new BoxView { WidthRequest = 4 };
            statusBar.SetBinding(BoxView.ColorProperty, new Binding("Status.Colour", converter: StatusColourConverter));

            var nameLabel = new Label { FontAttributes = FontAttributes.Bold };
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var referenceLabel = new Label();
            referenceLabel.SetBinding(Label.TextProperty, "Reference");

            var lineItemsLabel = new Label();
            lineItemsLabel.SetBinding(Label.TextProperty, "TotalLineItems");

            var statusLabel = new Label();
            statusLabel.SetBinding(Label.TextColorProperty, new Binding("Status.Colour", converter: StatusColourConverter));
            statusLabel.SetBinding(Label.TextProperty, "Status.Description");

            var travelLabel = new Label { Text = "\u2708" };
            // The aeroplane glyph is fixed; only its visibility follows the claim's travel-sectors
            // flag.
            travelLabel.SetBinding(VisualElement.IsVisibleProperty, "HasTravelSectors");

            var lastExpenseDateLabel = new Label();
            lastExpenseDateLabel.SetBinding(Label.TextProperty, new Binding("LastExpenseDate", stringFormat: "{0:d}"));

            var totalDueLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
            // N2 gives two decimals with group separators, so 1234.5 shows as 1,234.50 in an en-US
            // culture.
            totalDueLabel.SetBinding(Label.TextProperty, new Binding("TotalDue", stringFormat: "{0:N2}"));

            var currencyLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
            currencyLabel.SetBinding(Label.TextProperty, "Currency");

            // Greys the total when the bound amount equals decimal zero; any other amount keeps
            // the default text colour.
            var zeroDueTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("TotalDue"),
                Value = 0m
            };
            zeroDueTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Gray });
            totalDueLabel.Triggers.Add(zeroDueTrigger);

            var grid = new Grid
            {
                Padding = new Thickness(8),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // Column 0 holds the status bar across all three rows, leaving column 1 to stretch for
            // the text and column 2 to size to the date and amounts.
            grid.Children.Add(statusBar, 0, 0);
            Grid.SetRowSpan(statusBar, 3);
            grid.Children.Add(nameLabel, 1, 0);
            grid.Children.Add(referenceLabel, 1, 1);
            grid.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { lineItemsLabel, statusLabel, travelLabel }
            }, 1, 2);
            grid.Children.Add(lastExpenseDateLabel, 2, 0);
            grid.Children.Add(totalDueLabel, 2, 1);
            grid.Children.Add(currencyLabel, 2, 2);

            return grid;
        }

        private sealed class HexColourConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
                => value is string colour && !string.IsNullOrWhiteSpace(colour) ? Color.FromHex(colour) : Color.Default;

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
                => throw new NotSupportedException();
        }
    }
}
