/*
 * Represents one loyalty-type entry for a grouped picker. It links a sector type and a vendor by
 * id, name and code, and has its own type text, display value, group and icon. Each id starts at
 * -1 and each string starts empty, so a new instance refers to no sector or vendor until it is
 * filled.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Search
{
    public class MasterLoyaltyType : BindableBase, IGroupedPickerValue
    {
        private string _displayValue = "";
        private string _group = "";
        private int _id = -1;
        /// <summary>
        /// Ids sit beside their matching names and codes, and the class never looks one up from
        /// another, so a caller sets each of them.
        /// </summary>
        private int _sectorTypeId = -1;
        private string _sectorTypeName = "";
        private string _type = "";
        private string _vendorCode = "";
        private int _vendorId = -1;
        private string _vendorName = "";

        private string _icon = "";

        /// <summary>
        /// Type is a free string, separate from the sector type id and name.
        /// </summary>
        public string Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public int SectorTypeId
        {
            get => _sectorTypeId;
            set => SetProperty(ref _sectorTypeId, value);
        }

        public string SectorTypeName
        {
            get => _sectorTypeName;
            set => SetProperty(ref _sectorTypeName, value);
        }

        public int VendorId
        {
            get => _vendorId;
            set => SetProperty(ref _vendorId, value);
        }

        public string VendorName
        {
            get => _vendorName;
            set => SetProperty(ref _vendorName, value);
        }

        public string VendorCode
        {
            get => _vendorCode;
            set => SetProperty(ref _vendorCode, value);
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

        public string Group
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }
    }
}
