/*
 * Holds an aircraft's type and name as bindable strings. Both start empty, and each setter
 * notifies bindings only when the new value differs from the stored one.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
    public class Aircraft : BindableBase
    {
        private string _type = "";
        private string _name = "";
        public string Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
    }
}
