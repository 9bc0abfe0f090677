/*
 * Adds two bindable flags, ShowForex and ShowCorporateCard, to the base picker options; both start
 * false, so each must be set explicitly.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker.PickerOptions
{
    public class FormOfPaymentOptions : PickerOptionBase
    {
        private bool _showForex;
        public bool ShowForex { get => _showForex; set => SetProperty(ref _showForex, value); }

        private bool _showCorporateCard;
        public bool ShowCorporateCard { get => _showCorporateCard; set => SetProperty(ref _showCorporateCard, value); }
    }
}
