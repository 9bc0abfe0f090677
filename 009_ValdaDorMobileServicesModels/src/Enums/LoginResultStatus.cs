/*
 * Login result states stored as a short, with zero meaning none.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum LoginResultStatus : short
    {
		None = 0,
		Success = 1,
		Failed = 2,
		Locked = 3
	}
}
