/*
 * Bindable record of a user's car: make, model, colour, registration number and an ICommand
 * property for deletion, all notifying on change.
 */
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile
{
    public class UserCar : BindableBase
    {
        private int _id = -1;
        private string _make = "";
        private string _model = "";
        private string _colour = "";
        private string _registrationNo = "";
        /// <summary>
        /// DeleteCommand starts null and is never created in this class; it is assigned from
        /// outside, and any binding reads null until then.
        /// </summary>
        private ICommand _deleteCommand;

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Make
        {
            get => _make;
            set => SetProperty(ref _make, value);
        }

        public string Model
        {
            get => _model;
            set => SetProperty(ref _model, value);
        }

        public string Colour
        {
            get => _colour;
            set => SetProperty(ref _colour, value);
        }

        public string RegistrationNo
        {
            get => _registrationNo;
            set => SetProperty(ref _registrationNo, value);
        }

        public ICommand DeleteCommand
        {
            get => _deleteCommand;
            set => SetProperty(ref _deleteCommand, value);
        }
    }
}
