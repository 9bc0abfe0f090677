/*
 * Groups a class code and description with its Cabin and its baggage allowance; Fare holds one of
 * these. Each instance builds its own Cabin and Bag, so both are non-null unless set to null.
 * Replacing either raises PropertyChanged here, while edits inside them notify from the inner
 * object.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air
{
    public class Class : BindableBase
    {
        #region Private Members

        private string _code = "";
        private string _description = "";
        private Cabin _cabin = new Cabin();
        private Bag _bagAllowance = new Bag();

        #endregion

        #region Public Accessors

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        public Cabin Cabin
        {
            get => _cabin;
            set => SetProperty(ref _cabin, value);
        }
        public Bag BagAllowance
        {
            get => _bagAllowance;
            set => SetProperty(ref _bagAllowance, value);
        }

        #endregion
    }
}
