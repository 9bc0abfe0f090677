/*
 * A bindable picker entry for an approver whose setters raise change notification through
 * SetProperty. Id and BUnitCompanyId start at -1 and the strings start empty, so an unfilled
 * instance has no null text.
 */
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow
{
    public class ApprovalUser : BindableBase, IPickerValue
    {
        private int _bUnitCompanyId = -1;
        public int BUnitCompanyId
        {
            get => _bUnitCompanyId;
            set => SetProperty(ref _bUnitCompanyId, value);
        }

        private string _displayValue ="";
        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        private int _id = -1;
        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// Nullable, so an approver with no limit set stays distinct from one whose limit is zero.
        /// </summary>
        private decimal? _maxLimitValue;
        public decimal? MaxLimitValue
        {
            get => _maxLimitValue;
            set => SetProperty(ref _maxLimitValue, value);
        }

        private string _name ="";
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        private string _icon ="";
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }
    }
}
