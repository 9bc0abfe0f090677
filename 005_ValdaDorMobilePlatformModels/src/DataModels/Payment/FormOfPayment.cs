/*
 * Describes a selectable payment method for picker lists, implementing IPickerValue with
 * change-notifying properties. SettlementCard derives from it, so every property here is also
 * present on settlement cards.
 */
using System;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Payment
{
    public class FormOfPayment : BindableBase, IPickerValue
    {
        private string _description = "";
        private string _displayValue = "";
        /// <summary>
        /// A new Guid per instance, while Id starts at -1; the two identifiers are independent and
        /// neither is derived from the other.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        /// <summary>
        /// Active starts false, so a newly created form of payment is inactive until it is set.
        /// </summary>
        private bool _active = false;
        private int _id = -1;
        private string _type = "";
        private string _icon = "";

        public Guid Guid
        {
            get => _guid;
            set => SetProperty(ref _guid, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public bool Active
        {
            get => _active;
            set => SetProperty(ref _active, value);
        }

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }
    }
}
