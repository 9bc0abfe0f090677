/*
 * Holds a current SummaryItem, a list of SummaryItems and a separate SummaryItem for totals, all
 * created empty with the context. It registers no rules, and Validate always returns true.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using ValdaDor.Mobile.Platform.Models.Validation;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Summary
{
    public class ExpenseMenuContext:BaseModelContext
    {
        public override void AddValidations()
        {
        }

        public override bool Validate()
        {
            var isValid = true;
            return isValid;
        }

        public SummaryItem CurrentItem = new SummaryItem();

        public ObservableCollection<SummaryItem> SummaryList = new ObservableCollection<SummaryItem>();

        /// <summary>
        /// Kept apart from SummaryList, so the totals are not an entry in the list; nothing in this
        /// class computes them.
        /// </summary>
        public SummaryItem SummaryTotals = new SummaryItem();

        public ExpenseMenuContext()
        {
        }
    }
}
