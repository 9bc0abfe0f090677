/*
 * A travel cart line for a hotel stay. It adds the hotel, a cancellation policy text, three meal
 * flags and a guest list to the shared travel item fields.
 */
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Hotel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Cart.CartItemType
{
	public class HotelCartItem : TravelCartItem
	{
		/// <summary>
		/// The hotel starts as a new instance and the guest list starts empty, so neither is null
		/// by default.
		/// </summary>
		private Hotel _hotel = new Hotel();

		public Hotel Hotel
		{
			get => _hotel;
			set => SetProperty(ref _hotel, value);
		}

		private string _cancellationPolicy = string.Empty;
		public string CancellationPolicy
		{
			get => _cancellationPolicy;
			set => SetProperty(ref _cancellationPolicy, value);
		}
		
		/// <summary>
		/// The three meal flags are independent and all start false.
		/// </summary>
		private bool _breakfastIncluded = false;
		public bool BreakfastIncluded
		{
			get => _breakfastIncluded;
			set => SetProperty(ref _breakfastIncluded, value);
		}
		
		private bool _lunchIncluded = false;
		public bool LunchIncluded
		{
			get => _lunchIncluded;
			set => SetProperty(ref _lunchIncluded, value);
		}
		
		private bool _dinnerIncluded = false;
		public bool DinnerIncluded
		{
			get => _dinnerIncluded;
			set => SetProperty(ref _dinnerIncluded, value);
		}

		/// <summary>
		/// Only replacing the collection raises PropertyChanged for Guests; adding a guest raises
		/// CollectionChanged instead.
		/// </summary>
		private ObservableCollection<TravellerBase> _guests = new ObservableCollection<TravellerBase>();
		public ObservableCollection<TravellerBase> Guests
		{
			get => _guests;
			set => SetProperty(ref _guests, value);
		}
	}
}
