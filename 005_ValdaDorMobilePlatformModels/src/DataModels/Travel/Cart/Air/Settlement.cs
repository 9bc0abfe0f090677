/*
 * Describes a settlement by mode and description, two bindable strings that start empty and notify
 * bindings only on change.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air
{
    public class Settlement : BindableBase
    {
        private string _mode = "";
        private string _description = "";

        public string Mode
        {
            get => _mode;
            set => SetProperty(ref _mode, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
    }
}
