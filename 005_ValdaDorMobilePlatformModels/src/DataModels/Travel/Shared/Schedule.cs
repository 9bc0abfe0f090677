/*
 * Holds an optional start, end and duration. All three are nullable and set independently, so
 * Duration is not computed from the dates and can disagree with them.
 */
using Prism.Mvvm;
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared
{
	public class Schedule : BindableBase
	{
		private DateTime? _startDate;
		public DateTime? StartDate
		{
			get => _startDate;
			set => SetProperty(ref _startDate, value);
		}
		private DateTime? _endDate;
		public DateTime? EndDate
		{
			get => _endDate;
			set => SetProperty(ref _endDate, value);
		}
		private TimeSpan? _duration;
		public TimeSpan? Duration
		{
			get => _duration;
			set => SetProperty(ref _duration, value);
		}
	}
}
