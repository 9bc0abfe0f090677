/*
 * Company kinds with fixed numeric codes, stored as a short.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum CompanyType : short
    {
		Company = 1,
		Tmc = 3,
		BusinessUnit = 8,
		Procurement = 50
	}
}
