namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum UserTypes
    {
        None = 0,
        Booker = 5,
        Approver = 7,
        Vip = 8,
        EnquiryOnly = 9,
        Ebs = 21,
        /// <summary>
        /// Employee and External are combined as flags (Employee | External), so they take bits
        /// above every other value.
        /// </summary>
        Employee = 32,
        External = 64,
    }
}
