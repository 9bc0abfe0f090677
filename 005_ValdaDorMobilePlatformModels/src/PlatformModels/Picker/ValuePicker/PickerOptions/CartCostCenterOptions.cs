/*
 * Extends the base picker options with cost center allocations plus a business unit id, a cart id
 * and an item number, each raising change notification on set.
 */
using System.Collections.Generic;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class CartCostCenterOptions : PickerOptionBase
    {
        public List<CostCenterAllocation> CostCenters { get => _costCenters; set => SetProperty(ref _costCenters, value); }
        private List<CostCenterAllocation> _costCenters = new List<CostCenterAllocation>();

        public int BusinessUnitId { get => _businessUnitId; set => SetProperty(ref _businessUnitId, value); }
        /// <summary>
        /// The three ints default to -1 rather than 0, so a check for an unset value here must
        /// compare against -1; CostCenters starts as an empty list.
        /// </summary>
        private int _businessUnitId = -1;

        public int CartId { get => _cartId; set => SetProperty(ref _cartId, value); }
        private int _cartId = -1;

        public int ItemNumber { get => _itemNumber; set => SetProperty(ref _itemNumber, value); }
        private int _itemNumber = -1;
    }
}
