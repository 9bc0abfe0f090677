/*
 * Builds the data template that shows a summary item's total as a small white label, looking up
 * its style and colour by key in the page's resources first, then the application's.
 */
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Summary;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Summary
{
    public partial class ExpenseMenuPage : ValdaDorPageBase<ExpenseMenuViewModel>
    {
        private DataTemplate CreateTotalItemTemplate()
        {
            // The factory runs for each templated item, so each item gets its own Label and
            // binding.
            return new DataTemplate(() =>
            {
                var label = new Label();
                label.Style = (Style)FindResource("ValdaDor.Mobile.Controls.Label.SmallParagraph");
                // A Total of 42 displays as "Total : 42".
                label.SetBinding(Label.TextProperty, new Binding(nameof(SummaryItem.Total), stringFormat: "Total : {0}"));
                label.TextColor = (Color)FindResource("ValdaDor.Color.White");
                return label;
            });
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // A key missing from both dictionaries throws KeyNotFoundException rather than
            // returning null.
            return Application.Current.Resources.TryGetValue(key, out value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
