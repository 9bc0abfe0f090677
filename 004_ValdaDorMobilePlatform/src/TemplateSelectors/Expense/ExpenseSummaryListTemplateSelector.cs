/*
 * Selects the forex template for forex claim summaries, and the expense template for expense claim
 * summaries and every other item.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.TemplateSelectors.Expense
{
    public class ExpenseSummaryListTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ExpenseTemplate { get; set; }

        public DataTemplate ForexTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is ExpenseClaimSummary)
            {
                return ExpenseTemplate;
            }
            else if (item is ForexClaimSummary)
            {
                return ForexTemplate;
            }
            // Unmatched items fall back to the expense template instead of null.
            return ExpenseTemplate;
        }
    }
}
