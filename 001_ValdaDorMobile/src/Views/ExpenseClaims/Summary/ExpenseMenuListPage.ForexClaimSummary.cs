/*
 * Builds the row template for forex claim summaries in the expense menu list. Each row is a
 * horizontal stack: a thin strip coloured by the claim's status on the left, and a vertical stack
 * of bound labels on the right. The travel cost section and a small marker appear only when the
 * item has travel sectors. Each amount line comes from CreateAmountLabel, which hides the line
 * when the amount is zero.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    public partial class ExpenseMenuListPage : ValdaDorPageBase<ExpenseMenuListViewModel>
    {
        private DataTemplate CreateForexClaimSummaryTemplate()
        {
            // The factory lambda runs for each row the list creates, so every row gets its own
            // controls and converter, all bound against that row's BindingContext.
            return new DataTemplate(() =>
            {
                // A null or empty Status.Colour falls back to Color.Default instead of reaching
                // Color.FromHex. The same converter drives both the strip and the status text
                // colour.
                var statusColourConverter = new FuncConverter<string, Color>(
                    colour => string.IsNullOrEmpty(colour) ? Color.Default : Color.FromHex(colour));

                var statusStrip = new BoxView { WidthRequest = 6 };
                statusStrip.SetBinding(BoxView.ColorProperty,
                    new Binding(nameof(BaseClaimSummary.Status) + ".Colour", converter: statusColourConverter));

                var nameLabel = new Label { FontAttributes = FontAttributes.Bold };
                nameLabel.SetBinding(Label.TextProperty, nameof(BaseClaimSummary.Name));

                var referenceLabel = new Label();
                referenceLabel.SetBinding(Label.TextProperty, nameof(BaseClaimSummary.Reference));

                var travelSection = new StackLayout();
                travelSection.SetBinding(IsVisibleProperty, nameof(BaseClaimSummary.HasTravelSectors));
                travelSection.Children.Add(CreateAmountLabel(nameof(ForexClaimSummary.TotalTravelCost)));

                var statusLabel = new Label();
                statusLabel.SetBinding(Label.TextColorProperty,
                    new Binding(nameof(BaseClaimSummary.Status) + ".Colour", converter: statusColourConverter));
                statusLabel.SetBinding(Label.TextProperty, nameof(BaseClaimSummary.Status) + ".Description");

                var travelMarker = new BoxView { WidthRequest = 12, HeightRequest = 12 };
                travelMarker.SetBinding(IsVisibleProperty, nameof(BaseClaimSummary.HasTravelSectors));

                var details = new StackLayout
                {
                    Children =
                    {
                        nameLabel,
                        referenceLabel,
                        travelSection,
                        CreateAmountLabel(nameof(ForexClaimSummary.AmountReceived)),
                        CreateAmountLabel(nameof(ForexClaimSummary.AmountReturned)),
                        CreateAmountLabel(nameof(ForexClaimSummary.AmountExpensed)),
                        CreateAmountLabel(nameof(ForexClaimSummary.AmountPaid)),
                        CreateAmountLabel(nameof(ForexClaimSummary.AmountOutstanding)),
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { statusLabel, travelMarker }
                        }
                    }
                };

                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { statusStrip, details }
                };
            });
        }

        private static Label CreateAmountLabel(string amountPath)
        {
            var label = new Label();
            // Any nonzero amount shows the line, including negatives. An AmountReturned of 0
            // leaves no visible row for it.
            label.SetBinding(IsVisibleProperty,
                new Binding(amountPath, converter: new FuncConverter<decimal, bool>(amount => amount != 0)));
            // Puts the currency before the amount, which is formatted with group separators and
            // two decimals. With Currency "USD" and an amount of 1234.5 under an English culture,
            // the text reads "USD 1,234.50".
            label.SetBinding(Label.TextProperty, new MultiBinding
            {
                StringFormat = "{0} {1:N2}",
                Bindings =
                {
                    new Binding(nameof(BaseClaimSummary.Currency)),
                    new Binding(amountPath)
                }
            });
            return label;
        }
    }
}
