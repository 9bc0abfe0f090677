/*
 * Bindable link between one traveller and that traveller's fare cost breakdowns; both start
 * non-null, as an empty collection and a new Traveller, so bindings can read them before data
 * arrives.
 */
using System.Collections.ObjectModel;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
	public class TravellerFare : BindableBase
	{
		private ObservableCollection<FareCostBreakdown> _fareCostBreakdowns = new ObservableCollection<FareCostBreakdown>();
		public ObservableCollection<FareCostBreakdown> FareCostBreakdowns
        {
			get => _fareCostBreakdowns;
			set => SetProperty(ref _fareCostBreakdowns, value);
        }

		private Traveller _traveller = new Traveller();
        public Traveller Traveller
        {
			get => _traveller;
			set => SetProperty(ref _traveller, value);
        }
	}
}
