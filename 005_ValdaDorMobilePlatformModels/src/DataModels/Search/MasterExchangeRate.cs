/*
 * Represents one currency with its rate and description for a grouped picker. It also lets one
 * listener be told whenever Rate is assigned, after the PropertyChanged handlers for Rate have
 * already run.
 */
using Prism.Mvvm;
using System;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Search {
    public class MasterExchangeRate : BindableBase, IGroupedPickerValue {
        /// <summary>
        /// Unlike the other strings, CurrencyCode has no initializer and starts null.
        /// </summary>
        private string _currencyCode;
        private string _description = "";
        private string _displayValue = "";
        private string _group = "";

        private int _id;
        private string _icon = "";
        private decimal _rate;

        public string CurrencyCode {
            get => _currencyCode;
            set => SetProperty(ref _currencyCode, value);
        }

        public string Description {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public decimal Rate {
            get => _rate;
            set {
                SetProperty(ref _rate, value);
                // The callback runs on every assignment, even when SetProperty found the same
                // value and raised nothing. For example, setting Rate to 1.5 twice fires
                // PropertyChanged once but the callback twice.
                OnValueChangeEvent?.Invoke();
            }
        }

        public int Id {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string DisplayValue {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        public string Icon {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        public string Group {
            get => _group;
            set => SetProperty(ref _group, value);
        }

        private Action _onValueChangeEvent = null;

        public Action OnValueChangeEvent {
            get {
                return _onValueChangeEvent;
            }
            set {
                // Assigning replaces any earlier delegate, so only the last listener set is
                // called. PropertyChanged is raised even when the same delegate is set again.
                _onValueChangeEvent = value;
                RaisePropertyChanged(nameof(OnValueChangeEvent));
            }
        }
    }
}
