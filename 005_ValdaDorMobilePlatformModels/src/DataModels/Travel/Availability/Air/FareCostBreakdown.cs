/*
 * Holds a fare's cost under a string key. It carries a total, an optional discounted total and
 * optional breakdown rules as bindable properties.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using Prism.Mvvm;
using ValdaDor.Mobile.Extensions;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
    public class FareCostBreakdown : BindableBase
    {
        private string _key = "";
        private Total _totalFare = new Total();
        /// <summary>
        /// Unlike TotalFare, which always starts as a new Total, DiscountedFare and Rules start
        /// null. Readers must check for null before reaching into either.
        /// </summary>
        private DiscountedTotal _discountedFare = null;
        private FareBreakdownRule _rules = null;

        public string Key
        {
            get => _key;
            set => SetProperty(ref _key, value);
        }

        public Total TotalFare
        {
            get => _totalFare;
            set => SetProperty(ref _totalFare, value);
        }

        public DiscountedTotal DiscountedFare
        {
            get => _discountedFare;
            set => SetProperty(ref _discountedFare, value);
        }

        public FareBreakdownRule Rules
        {
            get => _rules;
            set => SetProperty(ref _rules, value);
        }
    }
}
