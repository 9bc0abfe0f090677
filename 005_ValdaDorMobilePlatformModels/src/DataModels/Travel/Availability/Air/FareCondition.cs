/*
 * Describes one branded fare condition by brand, name, description, vendor, rule code and rule
 * text. All six are bindable strings that start empty, not null, and notify bindings only when a
 * setter changes them.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
    public class FareCondition : BindableBase
    {
        /// <summary>
        /// Brand and vendor codes are plain strings with no format check, so any value, including
        /// an empty one, is accepted.
        /// </summary>
        private string _brandCode = "";
        private string _name = "";
        private string _description = "";
        private string _vendorCode = "";
        private string _ruleCode = "";
        private string _ruleDescription = "";

        public string BrandCode
        {
            get => _brandCode;
            set => SetProperty(ref _brandCode, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string VendorCode
        {
            get => _vendorCode;
            set => SetProperty(ref _vendorCode, value);
        }

        public string RuleCode
        {
            get => _ruleCode;
            set => SetProperty(ref _ruleCode, value);
        }

        public string RuleDescription
        {
            get => _ruleDescription;
            set => SetProperty(ref _ruleDescription, value);
        }
    }
}
