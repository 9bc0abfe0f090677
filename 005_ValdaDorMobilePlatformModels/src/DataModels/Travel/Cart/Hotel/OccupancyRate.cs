/*
 * Holds a rate's id, which starts at -1, and whether it requires prepayment, which is false by
 * default. Room keeps one per room, and both setters notify only on change.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Hotel
{
    public class OccupancyRate : BindableBase
    {
        #region Private Members

        private int _id = -1;
        private bool _requiresPrePayment = false;
        
        #endregion

        #region Public Accessors

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
        public bool RequiresPrePayment
        {
            get => _requiresPrePayment;
            set => SetProperty(ref _requiresPrePayment, value);
        }

        #endregion
    }
}
