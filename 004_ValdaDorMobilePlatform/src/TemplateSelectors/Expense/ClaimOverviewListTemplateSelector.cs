/*
 * Maps an expense cart item's sector type to one of four claim templates: advance, forex, expense
 * claims or allowance. Items that are not cart items, have no sector, or carry any other sector
 * type all fall back to the expense template, so no item is rejected.
 */
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType;

namespace ValdaDor.Mobile.Platform.TemplateSelectors.Expense
{
    public class ClaimOverviewListTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AdvanceTemplate { get; set; }

        public DataTemplate AllowanceTemplate { get; set; }

        public DataTemplate ExpenseTemplate { get; set; }

        public DataTemplate ForexTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is ExpenseCartItem cartItem)
            {
                // A null Sector gives a null type, which matches no case and takes the default.
                switch (cartItem.Sector?.Type)
                {
                    case SectorType.Advance:
                        return AdvanceTemplate;
                    case SectorType.Forex:
                        return ForexTemplate;
                    case SectorType.ExpenseClaims:
                        return ExpenseTemplate;
                    case SectorType.Allowance:
                        return AllowanceTemplate;
                    default:
                        return ExpenseTemplate; // Unknown passed back, stability
                }
            }

            return ExpenseTemplate; // Non-types returned, stability
        }
    }
}
