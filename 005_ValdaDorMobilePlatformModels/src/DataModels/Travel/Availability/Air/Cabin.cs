/*
 * Describes a cabin by numeric id, description and code as bindable properties that notify
 * bindings only on change.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
    public class Cabin : BindableBase
    {
        /// <summary>
        /// Id starts at -1 while both strings start empty, so a Cabin that was never filled has a
        /// negative id and no null text.
        /// </summary>
        private int _id = -1;
        private string _description = "";
        private string _code = "";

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

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }
    }
}
