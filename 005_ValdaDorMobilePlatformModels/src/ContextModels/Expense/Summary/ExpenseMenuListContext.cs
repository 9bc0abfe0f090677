/*
 * Holds three observable collections of BaseClaimSummary, each created empty with the context. It
 * registers no rules and Validate always returns true, so the class serves only as shared state
 * for its callers.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Cart;
using ValdaDor.Mobile.Platform.Models.DataModels.Expense.Summary;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Expense.Summary
{
    public class ExpenseMenuListContext : BaseModelContext
    {
        public override void AddValidations()
        {
        }

        public override bool Validate()
        {
            var isValid = true;
            return isValid;
        }

        public ObservableCollection<BaseClaimSummary> AllClaimsList = new ObservableCollection<BaseClaimSummary>();

        public ObservableCollection<BaseClaimSummary> ClaimList = new ObservableCollection<BaseClaimSummary>();

        /// <summary>
        /// These are three separate collection instances. This class neither fills them nor links
        /// them, so keeping FilteredClaimList in step with the others is left to callers.
        /// </summary>
        public ObservableCollection<BaseClaimSummary> FilteredClaimList = new ObservableCollection<BaseClaimSummary>();

        public ExpenseMenuListContext()
        {
        }
    }
}
