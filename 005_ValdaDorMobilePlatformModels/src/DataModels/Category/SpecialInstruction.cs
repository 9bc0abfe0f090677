/*
 * Bindable special instruction with a description, whether to show a checkbox and whether it was
 * accepted.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Category
{
    public class SpecialInstruction : BindableBase
    {
        private bool _accepted;
        private string _description;
        private bool _showCheckbox;

        /// <summary>
        /// Every value assigned equals the field's current value, so SetProperty raises no
        /// PropertyChanged while constructing.
        /// </summary>
        public SpecialInstruction()
        {
            _description = "";
            ShowCheckbox = false;
            Description = "";
            Accepted = false;
        }

        public bool ShowCheckbox
        {
            get => _showCheckbox;
            set => SetProperty(ref _showCheckbox, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public bool Accepted
        {
            get => _accepted;
            set => SetProperty(ref _accepted, value);
        }

    }
}
