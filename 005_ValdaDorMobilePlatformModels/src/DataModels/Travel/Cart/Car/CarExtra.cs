/*
 * Describes one item added to a car booking: description, price as a Total, part and system codes,
 * and quantity. Car holds these in its Extras collection. Setters notify through SetProperty only
 * when the value changes.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Car
{
    public class CarExtra : BindableBase
    {
        #region Private Members

        private int _id = -1;
        private int _itemNumber = 0;
        private string _description = "";
        private Total _total = new Total();
        /// <summary>
        /// PerDay is only a flag. This class never multiplies Total by days or by Quantity, so any
        /// such pricing is left to the code that reads it.
        /// </summary>
        private bool _perDay = false;
        private string _partNumber = "";
        private string _systemCode = "";
        /// <summary>
        /// Quantity is an int that starts at 0, unlike the decimal quantity on Ancillary.
        /// </summary>
        private int _quantity = 0;


        #endregion

        #region Public Accessors

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
        public int ItemNumber
        {
            get => _itemNumber;
            set => SetProperty(ref _itemNumber, value);
        }
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        public Total Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }
        public bool PerDay
        {
            get => _perDay;
            set => SetProperty(ref _perDay, value);
        }
        public string PartNumber
        {
            get => _partNumber;
            set => SetProperty(ref _partNumber, value);
        }
        public string SystemCode
        {
            get => _systemCode;
            set => SetProperty(ref _systemCode, value);
        }
        public int Quantity
        {
            get => _quantity;
            set => SetProperty(ref _quantity, value);
        }

        #endregion
    }
}
