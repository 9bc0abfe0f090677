/*
 * Pairs a code with its description; Car keeps four of these. Both setters assign the fields
 * directly, so even though the class derives from BindableBase, no PropertyChanged is raised when
 * they change.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Car
{
    public class AcrissType : BindableBase
    {
            
        #region Private members

        private string _code = "";
        private string _description = "";

        #endregion

        #region Public accessors

        public string Code
        {
            get => _code;
            set => _code = value;
        }
        public string Description
        {
            get => _description;
            set => _description = value;
        }

        #endregion
    }
}
