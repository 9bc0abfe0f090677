/*
 * Builds a thin bordered label for a forex receipt, showing its currency code followed by its
 * amount to two decimals, both bound to the view's binding context. Styles and colours come from
 * the page's resources first, then from the application's.
 */
namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{ 
    using ValdaDor.Mobile.Platform.Base.View;
    using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
    using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
    using Xamarin.Forms;
    
    
    public partial class ExpenseMenuListPage : ValdaDorPageBase<ExpenseMenuListViewModel>
    {
        /// <summary>
        /// The label shows values only once its binding context holds an object with the
        /// ForexReceived property names used below.
        /// </summary>
        private View CreateForexReceivedView()
        {
            var frame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(3),
                BorderColor = (Color)FindStaticResource("ValdaDor.Color.Charcoal"),
                CornerRadius = 5f,
                HasShadow = false
            };

            var label = new Label
            {
                Style = (Style)FindStaticResource("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail")
            };

            var currencySpan = new Span();
            currencySpan.SetBinding(Span.TextProperty, new Binding(nameof(ForexReceived.CurrencyCode)));

            var amountSpan = new Span();
            // The leading space separates the two spans, so "USD" and 12.5 render as "USD 12.50".
            amountSpan.SetBinding(Span.TextProperty, new Binding(nameof(ForexReceived.ForeignCurrencyAmount), stringFormat: " {0:F2}"));

            var formattedString = new FormattedString();
            formattedString.Spans.Add(currencySpan);
            formattedString.Spans.Add(amountSpan);

            label.FormattedText = formattedString;
            frame.Content = label;
            return frame;
        }

        private object FindStaticResource(string key)
        {
            // A key on the page takes precedence over the same key defined application-wide.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
