/*
 * Builds an advance item's status card in code: a three-column grid whose labels, badge and
 * indicator colour bind to the data context, with converters choosing visibility and colour.
 */
using System;
using Syncfusion.XForms.BadgeView;
using Syncfusion.XForms.Cards;
using ValdaDor.Mobile.Platform.Converters.Expense;
using ValdaDor.Mobile.Platform.Converters.General;
using ValdaDor.Mobile.Platform.Converters.Visibility;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.ExpenseClaims.Details.Cells
{
    public partial class AdvanceTemplateViewCell : ViewCell
    {
        /// <summary>
        /// Each converter is created once and shared by its bindings and the grid resources.
        /// </summary>
        private void InitializeComponent()
        {
            var moneyColourConverter = new MoneyColourConverter();
            var isStringNotEmptyValueConverter = new IsStringNotEmptyValueConverter();
            var isBadgeVisibleConverter = new IsBadgeVisibleConverter();
            var showAmountValueConverter = new ShowAmountValueConverter();

            var card = new SfCardView();
            card.SetBinding(SfCardView.IndicatorColorProperty, "Status.Colour");
            card.Style = FindStyle("ValdaDor.Mobile.Controls.Card.Status");

            var grid = new Grid();
            grid.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.Spaced.Status");
            grid.Resources.Add("MoneyColourConverter", moneyColourConverter);
            grid.Resources.Add("IsStringNotEmptyValueConverter", isStringNotEmptyValueConverter);
            grid.Resources.Add("IsBadgeVisibleConverter", isBadgeVisibleConverter);
            grid.Resources.Add("ShowAmountValueConverter", showAmountValueConverter);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

            var categoryLabel = new Label();
            Grid.SetRow(categoryLabel, 0);
            Grid.SetColumn(categoryLabel, 0);
            categoryLabel.Padding = new Thickness(0, 10, 0, 0);
            categoryLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.Heading");
            categoryLabel.SetBinding(Label.TextProperty, "Category.Description", stringFormat: "Category: {0}");
            grid.Children.Add(categoryLabel);

            var detailsLayout = new StackLayout();
            Grid.SetRow(detailsLayout, 1);
            Grid.SetColumn(detailsLayout, 0);
            detailsLayout.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.SmallDetail.StackLayout");

            var reasonLabel = new Label();
            reasonLabel.SetBinding(VisualElement.IsVisibleProperty, "Reason", converter: isStringNotEmptyValueConverter);
            reasonLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            reasonLabel.SetBinding(Label.TextProperty, "Reason", stringFormat: "Reason: {0}");
            detailsLayout.Children.Add(reasonLabel);

            var supplierLabel = new Label();
            supplierLabel.SetBinding(VisualElement.IsVisibleProperty, "SupplierName", converter: isStringNotEmptyValueConverter);
            supplierLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            supplierLabel.SetBinding(Label.TextProperty, "SupplierName", stringFormat: "Supplier: {0}");
            detailsLayout.Children.Add(supplierLabel);

            var foreignAmountLabel = new Label();
            foreignAmountLabel.Padding = new Thickness(0);
            foreignAmountLabel.SetBinding(VisualElement.IsVisibleProperty, "ForeignCurrencyAmount", converter: showAmountValueConverter);
            foreignAmountLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            foreignAmountLabel.SetBinding(Label.TextColorProperty, "ForeignCurrencyAmount", converter: moneyColourConverter);
            var foreignAmountText = new FormattedString();
            var foreignCurrencySpan = new Span();
            foreignCurrencySpan.SetBinding(Span.TextProperty, "ForeignCurrencyCode", stringFormat: "Foreign Amount: {0}");
            foreignAmountText.Spans.Add(foreignCurrencySpan);
            var foreignValueSpan = new Span();
            foreignValueSpan.SetBinding(Span.TextProperty, "ForeignCurrencyAmount", stringFormat: " {0:F2}");
            foreignAmountText.Spans.Add(foreignValueSpan);
            foreignAmountLabel.FormattedText = foreignAmountText;
            detailsLayout.Children.Add(foreignAmountLabel);

            var totalLabel = new Label();
            totalLabel.Padding = new Thickness(0);
            totalLabel.SetBinding(VisualElement.IsVisibleProperty, "LocalAmount", converter: showAmountValueConverter);
            totalLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            totalLabel.SetBinding(Label.TextColorProperty, "LocalAmount", converter: moneyColourConverter);
            var totalText = new FormattedString();
            var currencySpan = new Span();
            currencySpan.SetBinding(Span.TextProperty, "CurrencyCode", stringFormat: "Total: {0}");
            totalText.Spans.Add(currencySpan);
            var localAmountSpan = new Span();
            localAmountSpan.SetBinding(Span.TextProperty, "LocalAmount", stringFormat: " {0:F2}");
            totalText.Spans.Add(localAmountSpan);
            totalLabel.FormattedText = totalText;
            detailsLayout.Children.Add(totalLabel);

            var statusLayout = new StackLayout();
            statusLayout.Orientation = StackOrientation.Horizontal;
            var statusIcon = new Label();
            statusIcon.Style = FindStyle("ValdaDor.Icons.Label.Charcoal.Medium");
            statusIcon.Text = "\uF335";
            statusIcon.SetBinding(Label.TextColorProperty, "Status.Colour");
            statusLayout.Children.Add(statusIcon);
            var statusLabel = new Label();
            statusLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            statusLabel.SetBinding(Label.TextProperty, "Status.Description");
            statusLayout.Children.Add(statusLabel);
            detailsLayout.Children.Add(statusLayout);

            var typeLayout = new StackLayout();
            typeLayout.Orientation = StackOrientation.Horizontal;
            var typeIcon = new Label();
            typeIcon.Style = FindStyle("ValdaDor.Icons.Label.Charcoal.Medium");
            typeIcon.Text = "\uF3D1";
            typeIcon.SetBinding(Label.TextColorProperty, "Status.Colour");
            typeLayout.Children.Add(typeIcon);
            var typeLabel = new Label();
            typeLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            typeLabel.Text = "Advance";
            typeLayout.Children.Add(typeLabel);
            detailsLayout.Children.Add(typeLayout);

            grid.Children.Add(detailsLayout);

            var attachmentsLayout = new StackLayout();
            Grid.SetRow(attachmentsLayout, 1);
            Grid.SetColumn(attachmentsLayout, 1);
            attachmentsLayout.Margin = new Thickness(0, 0, 0, 10);
            attachmentsLayout.Padding = new Thickness(0, 0, 0, 20);
            attachmentsLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            attachmentsLayout.SetBinding(VisualElement.IsVisibleProperty, "Attachments.Count", converter: isBadgeVisibleConverter);
            attachmentsLayout.Orientation = StackOrientation.Vertical;
            attachmentsLayout.VerticalOptions = LayoutOptions.EndAndExpand;

            var attachmentsBadge = new SfBadgeView();
            attachmentsBadge.SetBinding(SfBadgeView.BadgeTextProperty, "Attachments.Count");
            attachmentsBadge.HorizontalOptions = LayoutOptions.EndAndExpand;
            attachmentsBadge.Style = FindStyle("ValdaDor.Mobile.Controls.Badge.TopRight.Green");
            attachmentsBadge.VerticalOptions = LayoutOptions.EndAndExpand;
            var attachmentIcon = new Label();
            attachmentIcon.Padding = new Thickness(0, 4, 4, 0);
            attachmentIcon.Style = FindStyle("ValdaDor.Icons.Label.Green");
            attachmentIcon.Text = "\uF0C6";
            attachmentsBadge.Content = attachmentIcon;
            attachmentsLayout.Children.Add(attachmentsBadge);
            grid.Children.Add(attachmentsLayout);

            var slipDateLabel = new Label();
            Grid.SetRow(slipDateLabel, 0);
            Grid.SetColumn(slipDateLabel, 1);
            slipDateLabel.Margin = new Thickness(0);
            slipDateLabel.Padding = new Thickness(0, 10, 0, 0);
            slipDateLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            slipDateLabel.HorizontalTextAlignment = TextAlignment.End;
            slipDateLabel.Style = FindStyle("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail");
            slipDateLabel.SetBinding(Label.TextProperty, "SlipDate", stringFormat: "{0:dd MMM yyyy}");
            grid.Children.Add(slipDateLabel);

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

        /// <summary>
        /// A non-null value under the key that is not a Style makes the cast throw.
        /// </summary>
        private static Style FindStyle(string key)
        {
            return (Style)global::ValdaDor.Mobile.Platform.Models.Helpers.ResourceDictionaryHelper.GetResourceValue<object>(key);
        }
    }
}
