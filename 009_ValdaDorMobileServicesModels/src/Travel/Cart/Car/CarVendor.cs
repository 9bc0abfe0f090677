using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Travel.Cart.Car
{
    /// <summary>
    /// The rental branch a car is collected from or returned to. LogoAttachmentGuid names the attachment that holds its logo.
    /// </summary>
    public class CarVendor : Vendor
    {
        public string BranchCode { get; set; }
        public string EmailAddress { get; set; }
        public string EmergencyNumber1 { get; set; }
        public string EmergencyNumber2 { get; set; }
        public string LogoAttachmentGuid { get; set; }
        public Address Address { get; set; }
    }
}
