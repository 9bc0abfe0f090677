/*
 * Builds this cell's view in code: a card, coloured by the status binding, holds a grid of
 * heading, detail labels, attachment badge, date and right-angle label bound to each item.
 */
using Syncfusion.XForms.BadgeView;
using Syncfusion.XForms.Cards;
using ValdaDor.Mobile.Platform.Converters.Expense;
using ValdaDor.Mobile.Platform.Converters.General;
using ValdaDor.Mobile.Platform.Converters.Visibility;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details.Cells
{
    public partial class AllowanceTemplateViewCell : ViewCell
    {
        private void InitializeComponent()
        {
            var moneyColourConverter = new MoneyColourConverter();
            var isStringNotEmptyValueConverter = new IsStringNotEmptyValueConverter();
            var isBadgeVisibleConverter = new IsBadgeVisibleConverter();
            var showAmountValueConverter = new ShowAmountValueConverter();

            var card = new SfCardView();
            card.SetBinding(SfCardView.IndicatorColorProperty, new Binding("Status.Colour"));
            card.Style = FindStyle("ValdaDor.Mobile.Controls.Card.Status");

            var grid = new Grid();
            grid.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.Spaced.Status");
            grid.Resources.Add("MoneyColourConverter", moneyColourConverter);
            grid.Resources.Add("IsStringNotEmptyValueConverter", isStringNotEmptyValueConverter);
            grid.Resources.Add("IsBadgeVisibleConverter", isBadgeVisibleConverter);
            grid.Resources.Add("ShowAmountValueConverter", showAmountValueConverter);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

            var headingLabel = new Label { Padding = new Thickness(0, 10, 0, 0) };
            Grid.SetRow(headingLabel, 0);
            Grid.SetColumn(headingLabel, 0);
            headingLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.Heading");
            headingLabel.SetBinding(Label.TextProperty, new Binding("Category.Description", stringFormat: "Category: {0}"));
            grid.Children.Add(headingLabel);

            var detailsLayout = new StackLayout();
            Grid.SetRow(detailsLayout, 1);
            Grid.SetColumn(detailsLayout, 0);
            detailsLayout.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.SmallDetail.StackLayout");

            var reasonLabel = new Label();
            reasonLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Reason", converter: isStringNotEmptyValueConverter));
            reasonLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            reasonLabel.SetBinding(Label.TextProperty, new Binding("Reason", stringFormat: "Reason: {0}"));
            detailsLayout.Children.Add(reasonLabel);

            var supplierLabel = new Label();
            supplierLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SupplierName", converter: isStringNotEmptyValueConverter));
            supplierLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            supplierLabel.SetBinding(Label.TextProperty, new Binding("SupplierName", stringFormat: "Supplier: {0}"));
            detailsLayout.Children.Add(supplierLabel);

            var foreignAmountLabel = new Label { Padding = new Thickness(0) };
            foreignAmountLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ForeignCurrencyAmount", converter: showAmountValueConverter));
            foreignAmountLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            foreignAmountLabel.SetBinding(Label.TextColorProperty, new Binding("ForeignCurrencyAmount", converter: moneyColourConverter));
            var foreignCodeSpan = new Span();
            foreignCodeSpan.SetBinding(Span.TextProperty, new Binding("ForeignCurrencyCode", stringFormat: "Foreign Amount: {0}"));
            var foreignValueSpan = new Span();
            foreignValueSpan.SetBinding(Span.TextProperty, new Binding("ForeignCurrencyAmount", stringFormat: " {0:F2}"));
            var foreignText = new FormattedString();
            foreignText.Spans.Add(foreignCodeSpan);
            foreignText.Spans.Add(foreignValueSpan);
            foreignAmountLabel.FormattedText = foreignText;
            detailsLayout.Children.Add(foreignAmountLabel);

            var totalLabel = new Label { Padding = new Thickness(0) };
            totalLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("LocalAmount", converter: showAmountValueConverter));
            totalLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            totalLabel.SetBinding(Label.TextColorProperty, new Binding("LocalAmount", converter: moneyColourConverter));
            var totalCodeSpan = new Span();
            totalCodeSpan.SetBinding(Span.TextProperty, new Binding("CurrencyCode", stringFormat: "Total: {0}"));
            var totalValueSpan = new Span();
            totalValueSpan.SetBinding(Span.TextProperty, new Binding("LocalAmount", stringFormat: " {0:F2}"));
            var totalText = new FormattedString();
            totalText.Spans.Add(totalCodeSpan);
            totalText.Spans.Add(totalValueSpan);
            totalLabel.FormattedText = totalText;
            detailsLayout.Children.Add(totalLabel);

            var statusLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var statusIconLabel = new Label();
            statusIconLabel.Style = FindStyle("ValdaDor.Icons.Label.Charcoal.Medium");
            statusIconLabel.Text = "\uF335";
            statusIconLabel.SetBinding(Label.TextColorProperty, new Binding("Status.Colour"));
            statusLayout.Children.Add(statusIconLabel);
            var statusLabel = new Label();
            statusLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            statusLabel.SetBinding(Label.TextProperty, new Binding("Status.Description"));
            statusLayout.Children.Add(statusLabel);
            detailsLayout.Children.Add(statusLayout);

            var typeLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var typeIconLabel = new Label();
            typeIconLabel.Style = FindStyle("ValdaDor.Icons.Label.Charcoal.Medium");
            typeIconLabel.Text = "\uF3D1";
            typeIconLabel.SetBinding(Label.TextColorProperty, new Binding("Status.Colour"));
            typeLayout.Children.Add(typeIconLabel);
            var typeLabel = new Label();
            typeLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            typeLabel.Text = "Allowance";
            typeLayout.Children.Add(typeLabel);
            detailsLayout.Children.Add(typeLayout);

            grid.Children.Add(detailsLayout);

            var attachmentsLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 10),
                Padding = new Thickness(0, 0, 0, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(attachmentsLayout, 1);
            Grid.SetColumn(attachmentsLayout, 1);
            attachmentsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Attachments.Count", converter: isBadgeVisibleConverter));
            attachmentsLayout.Orientation = StackOrientation.Vertical;
            attachmentsLayout.VerticalOptions = LayoutOptions.EndAndExpand;

            var attachmentsBadge = new SfBadgeView();
            attachmentsBadge.SetBinding(SfBadgeView.BadgeTextProperty, new Binding("Attachments.Count"));
            attachmentsBadge.HorizontalOptions = LayoutOptions.EndAndExpand;
            attachmentsBadge.Style = FindStyle("ValdaDor.Mobile.Controls.Badge.TopRight.Green");
            attachmentsBadge.VerticalOptions = LayoutOptions.EndAndExpand;

            var attachmentIconLabel = new Label { Padding = new Thickness(0, 4, 4, 0) };
            attachmentIconLabel.Style = FindStyle("ValdaDor.Icons.Label.Green");
            attachmentIconLabel.Text = "\uF0C6";
            attachmentsBadge.Content = attachmentIconLabel;

            attachmentsLayout.Children.Add(attachmentsBadge);
            grid.Children.Add(attachmentsLayout);

            var dateLabel = new Label
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End
            };
            Grid.SetRow(dateLabel, 0);
            Grid.SetColumn(dateLabel, 1);
            dateLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            dateLabel.SetBinding(Label.TextProperty, new Binding("SlipDate", stringFormat: "{0:dd MMM yyyy}"));
            grid.Children.Add(dateLabel);

            var rightAngleLabel = new Label();
            Grid.SetRow(rightAngleLabel, 0);
            Grid.SetRowSpan(rightAngleLabel, 2);
            Grid.SetColumn(rightAngleLabel, 2);
            rightAngleLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.RightAngle");
            rightAngleLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            grid.Children.Add(rightAngleLabel);

            card.Content = grid;
            View = card;
        }

        private static Style FindStyle(string key)
        {
            // The cast throws InvalidCastException if the key resolves to a non-Style value.
            return (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>(key);
        }
    }
}
