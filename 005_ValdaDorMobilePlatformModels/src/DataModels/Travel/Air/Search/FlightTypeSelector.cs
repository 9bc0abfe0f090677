using System;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using Syncfusion.XForms.Buttons;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Search
{
	//This class is used to fill the dropdown picker
	//SfSegmentedControl assumes that the display name is indeed a String so it cannot display an object
	public class FlightTypeSelector : SfSegmentItem
	{
		private FlightType _type;
		public FlightType Type
		{
			get => _type;
			set
			{
				_type = value;
				OnPropertyChanged("Type");
				OnPropertyChanged("Index");
			}
		}

		/// <summary>
		/// Type value 1 gives index 0 and 2 gives 1. The Type setter raises Index because Index has
		/// no setter of its own.
		/// </summary>
		public int Index => ((int)_type - 1);

		public FlightTypeSelector ()
		{
		}
	}
}
