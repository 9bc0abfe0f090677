/*
 * Gathers missed savings for display: flags for whether to show them and whether any saving
 * exists, an overall saving, percentage and currency, and the list of individual MissedSaving
 * options.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings
{
	public class MissedSavings : BindableBase
	{
		private bool _show;
		public bool Show
		{
			get => _show;
			set => SetProperty(ref _show, value);
		}

		private bool _hasSavings;
		public bool HasSavings
		{
			get => _hasSavings;
			set => SetProperty(ref _hasSavings, value);
		}

		private decimal _saving;
		public decimal Saving
		{
			get => _saving;
			set => SetProperty(ref _saving, value);
		}

		private decimal _percentage;
		public decimal Percentage
		{
			get => _percentage;
			set => SetProperty(ref _percentage, value);
		}

		private string _currencyCode = "";
		public string CurrencyCode
		{
			get => _currencyCode;
			set => SetProperty(ref _currencyCode, value);
		}

		/// <summary>
		/// The collection starts empty, not null, so items can be added at once. Replacing the
		/// whole collection raises PropertyChanged for Options, while adding items raises only the
		/// collection's own change event.
		/// </summary>
		private ObservableCollection<MissedSaving> _options = new ObservableCollection<MissedSaving>();
		public ObservableCollection<MissedSaving> Options
		{
			get => _options;
			set => SetProperty(ref _options, value);
		}
	}
}
