/*
 * Bindable travel permission flags covering super-user status, cost center management, extra
 * business unit cost allocation, travel request forms and travel quotes.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Permissions
{
    public class TravelPermissions : BindableBase
    {
        private bool _isSuperUser;
        private bool _canManageCostCenters;
        private bool _showExtraBuCostAllocation;
        private bool _hasTravelRequestForms;
        private bool _hasTravelQuotes;

        /// <summary>
        /// Sets every flag to false through its property. The fields already hold false, so each
        /// SetProperty call sees an equal value and raises no PropertyChanged; the resulting state
        /// is the same one the fields started with.
        /// </summary>
        public TravelPermissions()
        {
            IsSuperUser = false;
            CanManageCostCenters = false;
            ShowExtraBuCostAllocation = false;
            HasTravelRequestForms = false;
            HasTravelQuotes = false;
        }
        
        public bool IsSuperUser
        {
            get => _isSuperUser;
            set => SetProperty(ref _isSuperUser, value);
        }

        public bool CanManageCostCenters
        {
            get => _canManageCostCenters;
            set => SetProperty(ref _canManageCostCenters, value);
        }

        public bool ShowExtraBuCostAllocation
        {
            get => _showExtraBuCostAllocation;
            set => SetProperty(ref _showExtraBuCostAllocation, value);
        }

        public bool HasTravelRequestForms
        {
            get => _hasTravelRequestForms;
            set => SetProperty(ref _hasTravelRequestForms, value);
        }

        public bool HasTravelQuotes
        {
            get => _hasTravelQuotes;
            set => SetProperty(ref _hasTravelQuotes, value);
        }
    }

}
