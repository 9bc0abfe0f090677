/*
 * Extends the base picker options with cost center allocations and company, business unit and cart
 * ids, each raising change notification on set.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class CartApproverSearchOptions : PickerOptionBase
    {
        /// <summary>
        /// Starts as an empty list rather than null, so readers can enumerate it without a null
        /// check unless a caller assigns null.
        /// </summary>
        private List<CostCenterAllocation> _costCenters = new List<CostCenterAllocation>();
        public List<CostCenterAllocation> CostCenters { get => _costCenters; set => SetProperty(ref _costCenters, value); }

        /// <summary>
        /// Both ids and CartId start at 0, unlike in CartCostCenterOptions, where the ids start at
        /// -1.
        /// </summary>
        private int _businessUnitId;
        private int _companyId;
        public int CompanyId { get => _companyId; set => SetProperty(ref _companyId, value); }
        public int BusinessUnitId { get => _businessUnitId; set => SetProperty(ref _businessUnitId, value); }

        private int _cartId;
        public int CartId { get => _cartId; set => SetProperty(ref _cartId, value); }
    }
}
