namespace ValdaDor.Mobile.Platform.Models.DataModels.Shared
{
    /// <summary>
    /// Inherits every cost centre field and its change notifications, and adds an amount and a
    /// percentage tied to a CartId and ItemNumber.
    /// </summary>
    public class CostCenterAllocation : CostCenter
    {
        /// <summary>
        /// Amount and Percentage are stored independently, and setting one never recalculates the
        /// other.
        /// </summary>
        private decimal _amount = 0.0M;
        /// <summary>
        /// Gets and Sets the Amount on a <see cref="CostCenterAllocation"/>
        /// </summary>
        public decimal Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }
        private decimal _percentage = 0.0M;
        /// <summary>
        /// Gets and Sets the Penaltage on a <see cref="CostCenterAllocation"/> 
        /// for a <see cref="TravelDescription"/> file -> <see cref="TravelCostCenterAllocation"/>
        /// </summary>
        public decimal Percentage
        {
            get => _percentage;
            set => SetProperty(ref _percentage, value);
        }
        /// <summary>
        /// CartId stays -1 and ItemNumber 0 until assigned.
        /// </summary>
        private int _cartId = -1;
        public int CartId
        {
            get => _cartId;
            set => SetProperty(ref _cartId, value);
        }
        private short _itemNumber = 0;
        public short ItemNumber
        {
            get => _itemNumber;
            set => SetProperty(ref _itemNumber, value);
        }
    }
}
