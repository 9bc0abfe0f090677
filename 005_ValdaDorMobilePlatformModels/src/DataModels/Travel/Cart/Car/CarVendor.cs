/*
 * Extends Vendor with a branch code, contact details, logo bytes and an Address; Car uses one for
 * pick-up and one for drop-off. Setters use the inherited SetProperty, so notifications fire only
 * on change.
 */
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Travel.Cart.Car
{
    public class CarVendor : Vendor
    {
        #region Private Members

        private string _branchCode = "";
        private string _emailAddress = "";
        private string _emergencyNumber1 = "";
        private string _emergencyNumber2 = "";
        /// <summary>
        /// SetProperty compares arrays by reference, so filling or editing the same byte array in
        /// place raises no notification; only assigning a different array does.
        /// </summary>
        private byte[] _logoFile = null;
        /// <summary>
        /// HasFileContent is set on its own and is not derived from LogoFile, so the flag and the
        /// bytes can disagree unless both are set together.
        /// </summary>
        private bool _hasFileContent = false;
        private Address _address = new Address();

        #endregion
        
        #region Public Accessors

        public string BranchCode
        {
            get => _branchCode;
            set => SetProperty(ref _branchCode, value);
        }
        public string EmailAddress
        {
            get => _emailAddress;
            set => SetProperty(ref _emailAddress, value);
        }
        public string EmergencyNumber1
        {
            get => _emergencyNumber1;
            set => SetProperty(ref _emergencyNumber1, value);
        }
        public string EmergencyNumber2
        {
            get => _emergencyNumber2;
            set => SetProperty(ref _emergencyNumber2, value);
        }
        public byte[] LogoFile
        {
            get => _logoFile;
            set => SetProperty(ref _logoFile, value);
        }
        public bool HasFileContent
        {
            get => _hasFileContent;
            set => SetProperty(ref _hasFileContent, value);
        }
        public Address Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }

        #endregion

    }
}
