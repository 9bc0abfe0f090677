/*
 * Bindable record of an intermediate stop, pairing its location with its schedule; both are
 * created empty up front so bindings to their members do not meet null.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
	public class TechnicalStop : BindableBase
	{
		private MasterLocation _location = new MasterLocation();
		public MasterLocation Location
        {
			get => _location; 
			set => SetProperty(ref _location, value);
        }

		private Schedule _schedule = new Schedule();
		public Schedule Schedule
        {
			get => _schedule; 
			set => SetProperty(ref _schedule, value);
        }
    }
}
