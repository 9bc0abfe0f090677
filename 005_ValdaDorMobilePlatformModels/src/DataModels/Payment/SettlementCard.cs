/*
 * Models a settlement card as a FormOfPayment with holder, number, expiry and ownership data,
 * usable as both a single and a multi-select picker value. It inherits Guid, Id, Description,
 * DisplayValue and Icon from FormOfPayment and adds its own fields, each exposed through
 * SetProperty so a changed value notifies bound views. SecureSettlementCard derives from it to
 * carry the verification code.
 */
using System;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Extensions;
namespace ValdaDor.Mobile.Platform.Models.DataModels.Payment
{
    public class SettlementCard : FormOfPayment, IMultiPickerValue, IPickerValue
    {
        /// <summary>
        /// CompanyGuid and AppliesToSessionGuid each start as a fresh Guid rather than Guid.Empty,
        /// so a check against Guid.Empty will not detect a value that was never assigned.
        /// </summary>
        private Guid _companyGuid = Guid.NewGuid();
        private int _userId = -1;
        private string _cardHolder = "";
        private string _cardProvider = "";
        /// <summary>
        /// CardNumber is stored exactly as given; the setter does no masking, trimming or format
        /// check.
        /// </summary>
        private string _cardNumber = "";
        private Guid _appliesToSessionGuid = Guid.NewGuid();
        private bool _cardInPocket = false;
        /// <summary>
        /// CardInPocket, CardEdited and NoCompanyCard are independent flags starting false; setting
        /// one never changes another.
        /// </summary>
        private bool _cardEdited = false;
        private bool _noCompanyCard = false;
        /// <summary>
        /// Expiry month and year start at 0 and accept any int, with no range or past-date check.
        /// </summary>
        private int _expiryMonth = 0;
        private int _expiryYear = 0;
        /// <summary>
        /// Each extra display value has its own Has flag that is not computed from the string, so
        /// setting SecondDisplayValue leaves HasSecondDisplayValue false until that flag is set as
        /// well; the same holds for the third pair.
        /// </summary>
        private string _secondDisplayValue = "";
        private bool _hasSecondDisplayValue = false;
        private string _thirdDisplayValue = "";
        private bool _hasThirdDisplayValue = false;

        public Guid CompanyGuid
        {
            get => _companyGuid;
            set => SetProperty(ref _companyGuid, value);
        }
        public int UserId
        {
            get => _userId;
            set => SetProperty(ref _userId, value);
        }
        public string CardHolder
        {
            get => _cardHolder;
            set => SetProperty(ref _cardHolder, value);
        }
        public string CardProvider
        {
            get => _cardProvider;
            set => SetProperty(ref _cardProvider, value);
        }
        public string CardNumber
        {
            get => _cardNumber;
            set => SetProperty(ref _cardNumber, value);
        }
        public Guid AppliesToSessionGuid
        {
            get => _appliesToSessionGuid;
            set => SetProperty(ref _appliesToSessionGuid, value);
        }
        public bool CardInPocket
        {
            get => _cardInPocket;
            set => SetProperty(ref _cardInPocket, value);
        }
        public bool CardEdited
        {
            get => _cardEdited;
            set => SetProperty(ref _cardEdited, value);
        }
        public bool NoCompanyCard
        {
            get => _noCompanyCard;
            set => SetProperty(ref _noCompanyCard, value);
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
        public string SecondDisplayValue
        {
            get => _secondDisplayValue;
            set => SetProperty(ref _secondDisplayValue, value);
        }
        public bool HasSecondDisplayValue
        {
            get => _hasSecondDisplayValue;
            set => SetProperty(ref _hasSecondDisplayValue, value);
        }
        public string ThirdDisplayValue
        {
            get => _thirdDisplayValue;
            set => SetProperty(ref _thirdDisplayValue, value);
        }
        public bool HasThirdDisplayValue
        {
            get => _hasThirdDisplayValue;
            set => SetProperty(ref _hasThirdDisplayValue, value);
        }
    }
}
