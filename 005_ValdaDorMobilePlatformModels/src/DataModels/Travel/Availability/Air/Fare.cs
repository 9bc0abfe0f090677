/*
 * Represents one priced fare option for bookable flights. It holds a total price, a discounted
 * price, a per-traveller split, policy status, rules, a ticketing deadline and the flights it
 * covers. Every property notifies bindings when it changes. Collections and child objects are
 * created empty for each new instance, but the two commands start null. The owner must assign them
 * before a view can select the fare or open its details. Fare holds Flights, and each Flight
 * creates its own Fare. Building a Flight does not recurse, because this Fare starts with an empty
 * Flights collection.
 */
using System;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums.Flight;
using Prism.Commands;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Air;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
    public class Fare : BindableBase
    {
        /// <summary>
        /// Id starts at -1 and Type at FareType.Unknown, so an unfilled Fare is marked by these
        /// values rather than by nulls.
        /// </summary>
        private int _id = -1;
        private FareType _type = FareType.Unknown;
        private Total _totalFare = new Total();
        private DiscountedTotal _discountedFare = new DiscountedTotal();
        /// <summary>
        /// TravellerFares is an ObservableCollection, so views see adds and removes inside it. Only
        /// a wholesale replacement through the setter raises a property change for TravellerFares
        /// itself.
        /// </summary>
        private ObservableCollection<TravellerFare> _travellerFares = new ObservableCollection<TravellerFare>();
        private bool _inPolicy = false;
        private bool _topPick = false;
        private int _lastSeatAvailability = 0;
        private string _outOfPolicyReason = "";
        private string _fareTitle = "";
        private FareRule _rules = new FareRule();
        /// <summary>
        /// DateTime.Now is read once, when the Fare is built, in local time. An unfilled Fare
        /// therefore reports its own creation moment as the last ticketing date.
        /// </summary>
        private DateTime _lastTicketingDate = DateTime.Now;
        private bool _directConnection = false;
        private bool _allowMarkup = false;
        private bool _advancedPurchase = false;
        /// <summary>
        /// Both commands are left null here. The class never creates them, so a binding sees no
        /// command until a caller assigns one.
        /// </summary>
        private DelegateCommand<Fare> _selectFareClickCommand = null;
        private DelegateCommand _viewFareInformationClickCommand = null;
        /// <summary>
        /// Flights starts empty, and its elements are Cart.Air.Flight, which itself owns a Fare.
        /// </summary>
        private ObservableCollection<Flight> _flights = new ObservableCollection<Flight>();

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public FareType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public Total TotalFare
        {
            get => _totalFare;
            set => SetProperty(ref _totalFare, value);
        }

        public DiscountedTotal DiscountedFare
        {
            get => _discountedFare;
            set => SetProperty(ref _discountedFare, value);
        }

        public ObservableCollection<TravellerFare> TravellerFares
        {
            get => _travellerFares;
            set => SetProperty(ref _travellerFares, value);
        }

        public bool InPolicy
        {
            get => _inPolicy;
            set => SetProperty(ref _inPolicy, value);
        }

        public bool TopPick
        {
            get => _topPick;
            set => SetProperty(ref _topPick, value);
        }

        public int LastSeatAvailability
        {
            get => _lastSeatAvailability;
            set => SetProperty(ref _lastSeatAvailability, value);
        }

        public string OutOfPolicyReason
        {
            get => _outOfPolicyReason;
            set => SetProperty(ref _outOfPolicyReason, value);
        }

        public FareRule Rules
        {
            get => _rules;
            set => SetProperty(ref _rules, value);
        }

        public DateTime LastTicketingDate
        {
            get => _lastTicketingDate;
            set => SetProperty(ref _lastTicketingDate, value);
        }

        public bool DirectConnection
        {
            get => _directConnection;
            set => SetProperty(ref _directConnection, value);
        }

        public bool AllowMarkup
        {
            get => _allowMarkup;
            set => SetProperty(ref _allowMarkup, value);
        }

        public bool AdvancedPurchase
        {
            get => _advancedPurchase;
            set => SetProperty(ref _advancedPurchase, value);
        }

        /// <summary>
        /// SelectFareClickCommand takes the Fare as its parameter, so one command instance can be
        /// shared across many fares and still tell which fare was chosen.
        /// </summary>
        public DelegateCommand<Fare> SelectFareClickCommand
        {
            get => _selectFareClickCommand;
            set => SetProperty(ref _selectFareClickCommand, value);
        }

        public DelegateCommand ViewFareInformationClickCommand
        {
            get => _viewFareInformationClickCommand;
            set => SetProperty(ref _viewFareInformationClickCommand, value);
        }

        public string FareTitle
        {
            get => _fareTitle;
            set => SetProperty(ref _fareTitle, value);
        }

        public ObservableCollection<Flight> Flights
        {
            get => _flights;
            set => SetProperty(ref _flights, value);
        }
    }
}
