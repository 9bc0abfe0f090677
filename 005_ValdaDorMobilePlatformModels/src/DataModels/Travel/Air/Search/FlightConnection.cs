using System;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using Syncfusion.XForms.Buttons;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Search
{
	//This class is used to fill the dropdown picker
	//SfSegmentedControl assumes that the display name is indeed a String so it cannot display an object
	public class FlightConnection : SfSegmentItem
	{
		private FlightConnectionType _type;
		public FlightConnectionType Type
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
		/// Computed from _type, which is why the Type setter also raises Index. A Type value of 1
		/// gives index 0.
		/// </summary>
		public int Index => ((short) _type - 1);

		public FlightConnection ()
		{
		}
	}
}
