/*
 * Bindable set of company-level switches: test company, multi-bundle fees, consultant fees
 * defaulted to online, disabled consultant instruction and card creation during booking.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Company
{
    public class CompanyRules : BindableBase
    {
        /// <summary>
        /// Every flag starts false, so a newly created instance has all of these features off until
        /// values are assigned.
        /// </summary>
        private bool _isTestCompany;

        private bool _enableMultiBundleFees;

        private bool _defaultConsultantFeesToOnline;

        private bool _disableConsultantInstruction;

        private bool _enableCardCreateWhenBooking;

        /// <summary>
        /// Each setter raises PropertyChanged only when the flag actually flips.
        /// </summary>
        public bool IsTestCompany
        {
            get => _isTestCompany;
            set => SetProperty(ref _isTestCompany, value);
        }

        public bool EnableMultiBundleFees
        {
            get => _enableMultiBundleFees;
            set => SetProperty(ref _enableMultiBundleFees, value);
        }

        public bool DefaultConsultantFeesToOnline
        {
            get => _defaultConsultantFeesToOnline;
            set => SetProperty(ref _defaultConsultantFeesToOnline, value);
        }

        public bool DisableConsultantInstruction
        {
            get => _disableConsultantInstruction;
            set => SetProperty(ref _disableConsultantInstruction, value);
        }

        public bool EnableCardCreateWhenBooking
        {
            get => _enableCardCreateWhenBooking;
            set => SetProperty(ref _enableCardCreateWhenBooking, value);
        }
    }
}
