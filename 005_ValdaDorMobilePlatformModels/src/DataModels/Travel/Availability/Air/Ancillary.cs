/*
 * Describes one priced extra by its code, name and Total. Each setter raises a property-change
 * notification only on a real change. Every new Ancillary builds its own Total, so two fresh
 * instances never share one price object.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using Prism.Mvvm;
using ValdaDor.Mobile.Extensions;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Availability.Air
{
    public class Ancillary : BindableBase
    {
        private string _code = "";
        private string _name = "";
        private Total _total = new Total();

        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public Total Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }
    }
}
