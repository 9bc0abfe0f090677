/*
 * User role kinds with fixed numeric codes, stored as a short.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum UserTypes : short
    {
		None = 0,
		Booker = 5,
		Approver = 7,
		Vip = 8,
		EnquiryOnly = 9,
		Ebs = 21
	}
}
