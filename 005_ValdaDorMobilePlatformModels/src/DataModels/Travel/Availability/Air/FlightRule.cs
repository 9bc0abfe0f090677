/*
 * Bindable rule record saying whether a booking may proceed, with subject and reason text; the
 * constructor sets the strings to empty directly and CanBook to false through its property.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
	public class FlightRule : BindableBase
	{
        public FlightRule()
        {
			_subject = "";
			_reason = "";
			CanBook = false;
		}
		
		private bool _canBook;
		public bool CanBook 
		{
			get => _canBook;
			set => SetProperty(ref _canBook, value);
		}
		
		private string _subject;
		public string Subject 
		{
			get => _subject;
			set => SetProperty(ref _subject, value);
		}
		
		private string _reason;
		public string Reason 
		{
			get => _reason;
			set => SetProperty(ref _reason, value);
		}
	}
}
