/*
 * Holds the text of a fare's mini rules, payment terms and airport terms, plus whether card terms
 * were accepted; all strings start empty and the flag starts false, and each change raises
 * PropertyChanged.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
	public class FareRule : BindableBase
	{
		private string _miniRules = "";
		public string MiniRules
        {
			get => _miniRules;
			set => SetProperty(ref _miniRules, value);
        }

		private string _paymentTerms = "";
		public string PaymentTerms
        {
			get => _paymentTerms;
            set => SetProperty(ref _paymentTerms, value);
        }

		private string _airportTerms = "";
		public string AirportTerms
        {
			get => _airportTerms;
			set => SetProperty(ref _airportTerms, value);
        }
		
		private bool _acceptedCardTerms = false;
		public bool AcceptedCardTerms
        {
			get => _acceptedCardTerms;
			set => SetProperty(ref _acceptedCardTerms, value);
        }
	}
}
