/*
 * Bindable summary of one travel leg: carrier, flight number, schedule, end points, combined
 * route, layover and duration totals and stop count, plus a flag for drawing the connecting line.
 * Values are stored as supplied through SetProperty; none is computed from another here.
 */
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
	public class Leg : BindableBase
	{
		/// <summary>
		/// Starts at -1 until the leg is tied to a flight id.
		/// </summary>
		private int _flightId = -1;
		public int FlightId
        {
			get => _flightId;
			set => SetProperty(ref _flightId, value);
        }
		
		private Vendor _carrier = new Vendor();
		public Vendor Carrier 
		{
			get => _carrier;
			set => SetProperty(ref _carrier, value);
		}
		
		private string _flightNumber = "";
		public string FlightNumber 
		{
			get => _flightNumber;
			set => SetProperty(ref _flightNumber, value);
		}

		/// <summary>
		/// HasConnections, NumberOfStops and TotalLayover are independent fields, so a leg with two
		/// stops still reports HasConnections false unless the caller sets both.
		/// </summary>
		private bool _hasConnections = false;
		public bool HasConnections 
		{
			get => _hasConnections;
			set => SetProperty(ref _hasConnections, value);
		}
		
		private Schedule _schedule = new Schedule();
		public Schedule Schedule
		{
			get => _schedule;
			set => SetProperty(ref _schedule, value);
		}

		private TimeSpan _totalLayover = new TimeSpan();
		public TimeSpan TotalLayover
        {
			get => _totalLayover;
			set => SetProperty(ref _totalLayover, value);
        }

		/// <summary>
		/// A zero TimeSpan is the default before any duration is supplied.
		/// </summary>
		private TimeSpan _totalDuration = new TimeSpan();
		public TimeSpan TotalDuration
        {
			get => _totalDuration;
			set => SetProperty(ref _totalDuration, value);
        }

		private int _numberOfStops = 0;
		public int NumberOfStops
        {
			get => _numberOfStops;
			set => SetProperty(ref _numberOfStops, value);
        }

		private MasterLocation _startLocation = new MasterLocation();
		public MasterLocation StartLocation
		{
			get => _startLocation;
			set => SetProperty(ref _startLocation, value);
		}
		
		private MasterLocation _endLocation = new MasterLocation();
		public MasterLocation EndLocation 
		{
			get => _endLocation;
			set => SetProperty(ref _endLocation, value);
		}

		private string _combinedRoute = "";
        public string CombinedRoute
		{
			get => _combinedRoute;
			set => SetProperty(ref _combinedRoute, value);
		}

		/// <summary>
		/// The only flag in this class that starts true, so the connecting line shows unless a
		/// caller turns it off.
		/// </summary>
		private bool _showConnectingLegLine = true;
        public bool ShowConnectingLegLine
        {
			get => _showConnectingLegLine;
			set => SetProperty(ref _showConnectingLegLine, value);
        }
    }
}
