/*
 * Holds one card's share of a checkout: a per-instance Guid, card identifiers, expiry, amount and
 * an optional Secure3D object. Every setter goes through Prism's SetProperty, which stores the
 * value and raises PropertyChanged only when it differs from the current one, so bound views
 * refresh only on real changes.
 */
using System;
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Payment.Checkout
{
    public class CardPayment : BindableBase
    {
        /// <summary>
        /// Each new instance gets its own fresh Guid, so two separately built payments differ in
        /// CardGuid unless one is assigned.
        /// </summary>
        private Guid _cardGuid = Guid.NewGuid();
        private string _discoveryCardId = "";
        private string _cardNumber = "";
        /// <summary>
        /// Expiry month and year start at 0 and the setters accept any int, so an out-of-range
        /// month such as 13 is stored as is.
        /// </summary>
        private int _expiryMonth = 0;
        private int _expiryYear = 0;
        private decimal _amount = 0;
        /// <summary>
        /// Null until assigned, so readers must handle a payment with no Secure3D data.
        /// </summary>
        private Secure3D _secure3D = null;

        public Guid CardGuid
        {
            get => _cardGuid;
            set => SetProperty(ref _cardGuid, value);
        }

        public string DiscoveryCardId
        {
            get => _discoveryCardId;
            set => SetProperty(ref _discoveryCardId, value);
        }

        public string CardNumber
        {
            get => _cardNumber;
            set => SetProperty(ref _cardNumber, value);
        }

        public int ExpiryMonth
        {
            get => _expiryMonth;
            set => SetProperty(ref _expiryMonth, value);
        }

        public int ExpiryYear
        {
            get => _expiryYear;
            set => SetProperty(ref _expiryYear, value);
        }

        public decimal Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        public Secure3D Secure3D
        {
            get => _secure3D;
            set => SetProperty(ref _secure3D, value);
        }
    }
}
