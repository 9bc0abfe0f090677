using System;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using Syncfusion.XForms.Buttons;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Air.Search
{
	//This class is used to fill the dropdown picker
	//SfSegmentedControl assumes that the display name is indeed a String so it cannot display an object
	public class TicketOptionType : SfSegmentItem
	{
		private TicketType _type;
		public TicketType Type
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
		/// Segment index is Type minus one, so value 1 maps to 0. It changes only through the Type
		/// setter, which raises it.
		/// </summary>
		public int Index => ((short) _type - 1);

		public TicketOptionType ()
		{
		}
	}
}
