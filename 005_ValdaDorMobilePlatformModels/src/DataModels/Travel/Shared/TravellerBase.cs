/*
 * A minimal traveller with only an id and names. Id starts at -1 until assigned, and each change
 * raises PropertyChanged through SetProperty.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared
{
	public class TravellerBase : BindableBase
	{
		private int _id = -1;
		public int Id
		{
			get => _id;
			set => SetProperty(ref _id, value);
		}

		private string _firstName = "";
		public string FirstName
		{
			get => _firstName;
			set => SetProperty(ref _firstName, value);
		}

		private string _lastName = "";
		public string LastName
		{
			get => _lastName;
			set => SetProperty(ref _lastName, value);
		}
	}
}
