/*
 * Names a travel system with an id that stays -1 until assigned; changes raise PropertyChanged.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared
{
	public class TravelSystem : BindableBase
	{
		private string _name = "";
		public string Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		private int _id = -1;
		public int Id
		{
			get => _id;
			set => SetProperty(ref _id, value);
		}
	}
}
