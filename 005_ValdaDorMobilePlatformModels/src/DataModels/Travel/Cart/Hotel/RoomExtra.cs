/*
 * Describes one extra attached to a hotel room and held in Room.Extras, with its own Total, part
 * and system codes, and quantity. Setters notify via SetProperty only when the value changes.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Hotel
{
    public class RoomExtra : BindableBase
    {
        #region Private Members

        private int _id = -1;
        private int _itemNumber = 0;
        private string _name = "";
        private Total _total = new Total();
        /// <summary>
        /// IsOptional and PerDay are plain flags for other code to read; nothing here alters Total
        /// when they change.
        /// </summary>
        private bool _isOptional = false;
        /// <summary>
        /// PerTraveller is an int, not a flag like PerDay, and starts at 0; this class uses it in
        /// no price calculation.
        /// </summary>
        private int _perTraveller = 0;
        private bool _perDay = false;
        private string _partNumber = "";
        private string _systemCode = "";
        /// <summary>
        /// Quantity, ItemNumber and PerTraveller start at 0 while Id starts at -1, so an extra
        /// built without data keeps these defaults.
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
        public bool IsOptional
        {
            get => _isOptional;
            set => SetProperty(ref _isOptional, value);
        }
        public int PerTraveller
        {
            get => _perTraveller;
            set => SetProperty(ref _perTraveller, value);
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
