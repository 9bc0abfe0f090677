/*
 * Bindable pair of a settlement mode and its description, both starting as empty strings; the
 * backing fields sit after the properties but behave the same.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
	public class Settlement : BindableBase
	{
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
		private string _mode = "";
		private string _description = "";
    }
}
