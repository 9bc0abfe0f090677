/*
 * Adds a description string to the members inherited from Total. Its setter uses the inherited
 * SetProperty, so a notification fires only on a real change.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air
{
    public class AirportTax : Total
    {
        #region Private Members

        private string _description = "";

        #endregion

        #region Public Accessors

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        #endregion
    }
}
