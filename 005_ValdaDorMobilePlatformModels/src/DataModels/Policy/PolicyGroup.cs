/*
 * Bindable description of a policy group tied to a company and business unit, with default and
 * active flags, a rank and a reason text, each notifying on change.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Policy
{
    public class PolicyGroup : BindableBase
    {
        /// <summary>
        /// Id, CompanyId and BusinessUnitId start at -1 while Rank starts at 0, so a new group has
        /// ids below zero but a rank equal to any real zero rank.
        /// </summary>
        private int _id = -1;
        private string _name = "";
        private int _companyId = -1;
        private int _businessUnitId = -1;
        /// <summary>
        /// IsDefault and IsActive are per-instance flags; nothing here stops several groups from
        /// being marked default at once or requires a default group to be active.
        /// </summary>
        private bool _isDefault = false;
        private bool _isActive = false;
        private int _rank = 0;
        private string _reason = "";

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public int CompanyId
        {
            get => _companyId;
            set => SetProperty(ref _companyId, value);
        }

        public int BusinessUnitId
        {
            get => _businessUnitId;
            set => SetProperty(ref _businessUnitId, value);
        }

        public bool IsDefault
        {
            get => _isDefault;
            set => SetProperty(ref _isDefault, value);
        }

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public int Rank
        {
            get => _rank;
            set => SetProperty(ref _rank, value);
        }

        public string Reason
        {
            get => _reason;
            set => SetProperty(ref _reason, value);
        }
    }
}
