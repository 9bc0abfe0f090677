/*
 * Active filter stored as a byte: inactive, active, or all.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum ActiveType : byte
    {
		InActive = 0,
		Active = 1,
		All = 2,
	}
}
