/*
 * Bindable record of a user's loyalty membership: number, type, vendor and sector ids, codes and
 * names, an attachment and a delete command. Ids start at -1 and strings empty, and each setter
 * notifies only on a real change.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Abstractions.Picker;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using Newtonsoft.Json;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Profile
{
    public class UserLoyalty : BindableBase
    {
        private int _id = -1;
        private string _number = "";
        private string _type = "";
        /// <summary>
        /// VendorId, VendorCode and VendorName are stored separately, as are SectorTypeId and
        /// SectorName; no setter updates the matching name when an id changes, so the pairs can
        /// disagree if only one side is set.
        /// </summary>
        private int _vendorId = -1;
        private string _vendorCode = "";
        private Attachment _attachment = null;
        private int _sectorTypeId = -1;
        private string _vendorName = "";
        private string _sectorName = "";
        /// <summary>
        /// Null until assigned from outside; the class holds the command but does not create or
        /// execute it.
        /// </summary>
        private ICommand _deleteCommand = null;

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Number
        {
            get => _number;
            set => SetProperty(ref _number, value);
        }

        public string Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public int VendorId
        {
            get => _vendorId;
            set => SetProperty(ref _vendorId, value);
        }

        public string VendorCode
        {
            get => _vendorCode;
            set => SetProperty(ref _vendorCode, value);
        }

        public Attachment Attachment
        {
            get => _attachment;
            set => SetProperty(ref _attachment, value);
        }

        public int SectorTypeId
        {
            get => _sectorTypeId;
            set => SetProperty(ref _sectorTypeId, value);
        }

        public string VendorName
        {
            get => _vendorName;
            set => SetProperty(ref _vendorName, value);
        }

        public string SectorName
        {
            get => _sectorName;
            set => SetProperty(ref _sectorName, value);
        }

        public ICommand DeleteCommand
        {
            get => _deleteCommand;
            set => SetProperty(ref _deleteCommand, value);
        }
    }
}
