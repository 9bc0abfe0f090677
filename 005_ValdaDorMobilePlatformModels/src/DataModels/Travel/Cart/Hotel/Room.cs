/*
 * Describes one booked hotel room: id, description, occupancy rate, prices, travellers and extras;
 * Hotel collects these in Rooms. Each reference member gets its own new instance, so none is null
 * unless a caller sets it, and setters notify via SetProperty only on change.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Hotel
{
    public class Room : BindableBase
    {
        #region Private Members

        private int _id = -1;
        private string _description = "";
        private OccupancyRate _occupancyRate = new OccupancyRate();
        /// <summary>
        /// Total and DiscountedTotal are separate objects. Room computes neither, and does not add
        /// the extras into them.
        /// </summary>
        private Total _total = new Total();
        private DiscountedTotal _discountedTotal = new DiscountedTotal();
        /// <summary>
        /// Replacing either collection raises PropertyChanged here, while edits inside a collection
        /// raise that collection's own CollectionChanged.
        /// </summary>
        private ObservableCollection<TravellerBase> _travellers = new ObservableCollection<TravellerBase>();
        private ObservableCollection<RoomExtra> _extras = new ObservableCollection<RoomExtra>();

        #endregion

        #region Public Accessors

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        public OccupancyRate OccupancyRate
        {
            get => _occupancyRate;
            set => SetProperty(ref _occupancyRate, value);
        }

        public Total Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }
        public DiscountedTotal DiscountedTotal
        {
            get => _discountedTotal;
            set => SetProperty(ref _discountedTotal, value);
        }

        public ObservableCollection<TravellerBase> Travellers
        {
            get => _travellers;
            set => SetProperty(ref _travellers, value);
        }
        public ObservableCollection<RoomExtra> Extras
        {
            get => _extras;
            set => SetProperty(ref _extras, value);
        }

        #endregion
    }
}
