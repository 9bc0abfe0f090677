/*
 * Bindable quantity rate for an expense category: a description, a rate and a currency code.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Category
{
    public class Quantity : BindableBase
    {
        private string _description = "";
        /// <summary>
        /// Rate starts at -1 and the strings start empty until set.
        /// </summary>
        private decimal _rate = -1;
        private string _currencyCode = "";

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public decimal Rate
        {
            get => _rate;
            set => SetProperty(ref _rate, value);
        }
        
        public string CurrencyCode
        {
            get => _currencyCode;
            set => SetProperty(ref _currencyCode, value);
        }
    }
}
