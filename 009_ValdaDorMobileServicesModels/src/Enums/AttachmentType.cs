/*
 * Attachment kinds with fixed numeric codes, stored as a short.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum AttachmentType : short
    {
		None = 0,
		Image = 1,
		General = 18,
		GeneralTravel = 23,
		Passport = 30,
		DriversLicense = 40,
		Visa = 50,
		Loyalty = 61,
		Report = 82
    }
}
