using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Shared
{
    /// <summary>
    /// Description of <see cref="Sector"/>
    /// </summary>
    public class Sector : BindableBase
    {
        /// <summary>
        /// A new sector counts as All until its type is set. Id stays -1 and Name empty until then.
        /// </summary>
        private SectorType _type = SectorType.All;
        /// <summary>
        /// Type of <see cref="Sector"/>
        /// </summary>
        public SectorType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        private int _id = -1;
        /// <summary>
        /// Id of <see cref="Sector"/>
        /// </summary>
        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        private string _name = "";
        /// <summary>
        /// Name of <see cref="Sector"/>
        /// </summary>
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
    }
}
