/*
 * Device operating system kind, with zero meaning unknown.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum PlatformType
    {
		Unknown = 0,
		Android = 1,
		iOS = 2,
		Windows = 3
    }
}
