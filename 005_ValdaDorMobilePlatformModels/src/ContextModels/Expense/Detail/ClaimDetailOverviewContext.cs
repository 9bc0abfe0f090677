/*
 * Wraps a single ExpenseCart, created empty with the context, in a BaseModelContext that registers
 * no validation rules and whose Validate always returns true.
 */
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartType;
using ValdaDor.Mobile.Platform.Models.Validation;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Detail
{
    public class ClaimDetailOverviewContext:BaseModelContext
    {
        public override void AddValidations()
        {
        }

        public override bool Validate()
        {
            var isValid = true;
            return isValid;
        }

        public ExpenseCart ClaimDetails = new ExpenseCart();
    }
}
