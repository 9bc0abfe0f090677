/*
 * Bindable picker entry with an id, display text and icon, each raising change notification
 * through Prism's SetProperty; the id starts at -1 and both strings start empty rather than null.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Search
{
	public class TicketGroup : BindableBase, IPickerValue
	{
		private int _id = -1;
		public int Id
		{
			get => _id;
			set => SetProperty(ref _id, value);
		}

		private string _displayValue = "";
		public string DisplayValue 
		{
			get => _displayValue;
			set => SetProperty(ref _displayValue, value);
		}
		
		private string _icon = "";
		public string Icon
		{
			get => _icon; 
			set => SetProperty(ref _icon, value);
		}
	}
}
