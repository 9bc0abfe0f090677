/*
 * Company kinds as sparse short codes 1, 3, 8 and 50; an unset value of 0 matches no member.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum CompanyType: short
    {
        Company = 1,
        Tmc = 3,
        BusinessUnit = 8,
        Procurement = 50,
    }
}
