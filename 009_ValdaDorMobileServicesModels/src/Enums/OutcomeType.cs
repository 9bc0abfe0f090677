/*
 * Result severity, from success at zero through validation at three.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum OutcomeType : byte
    {
		Success = 0,
		Warning = 1,
		Error = 2,
		Validation = 3,
    }
}
