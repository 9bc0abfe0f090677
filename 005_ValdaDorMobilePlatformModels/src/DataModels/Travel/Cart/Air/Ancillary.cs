/*
 * Describes one extra item ordered against a flight. It is tied to a segment by Guid and to a
 * traveller by id, and carries its own Total and order details. Every setter goes through
 * SetProperty, which raises PropertyChanged only when the value actually changes.
 */
using Prism.Mvvm;
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air
{
    public class Ancillary : BindableBase
    {
        #region Private Members
        
        private int _itemNumber = 0;
        /// <summary>
        /// Quantity is a decimal, so fractional amounts are accepted; it starts at 0.
        /// </summary>
        private decimal _quantity = 0;
        /// <summary>
        /// new Guid() yields Guid.Empty, not a random value, so every new Ancillary starts with the
        /// same SegmentGuid until one is assigned.
        /// </summary>
        private Guid _segmentGuid = new Guid();
        private int _travellerId = -1;
        private string _description = "";
        private string _code = "";
        private string _name = "";
        /// <summary>
        /// Each instance creates its own Total, so Total is non-null unless a caller sets it to
        /// null. Replacing it raises PropertyChanged here, but edits inside the Total are notified
        /// by that object, not by Ancillary.
        /// </summary>
        private Total _total = new Total();
        private string _orderNumber = "";
        /// <summary>
        /// Nullable, and stays null until an order time is assigned.
        /// </summary>
        private DateTime? _orderTimeStamp = null;

        #endregion

        #region Public Accessors

        public int ItemNumber
        {
            get => _itemNumber;
            set => SetProperty(ref _itemNumber, value);
        }
        public decimal Quantity
        {
            get => _quantity;
            set => SetProperty(ref _quantity, value);

        }
        public Guid SegmentGuid
        {   
            get => _segmentGuid;
            set => SetProperty(ref _segmentGuid, value);
        }
        public int TravellerId
        {
            get => _travellerId;
            set => SetProperty(ref _travellerId, value);
        }
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        public Total Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }
        public string OrderNumber
        {
            get => _orderNumber;
            set => SetProperty(ref _orderNumber, value);
        }
        public DateTime? OrderTimeStamp
        {
            get => _orderTimeStamp;
            set => SetProperty(ref _orderTimeStamp, value);
        }

        #endregion
    }
}
