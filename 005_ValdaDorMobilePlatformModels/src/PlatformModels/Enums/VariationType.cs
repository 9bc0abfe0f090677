/*
 * Variation state: Disabled (0) by default, otherwise Available or Unavailable.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums
{
    public enum VariationType
    {
        Disabled = 0,
        Available = 1,
        Unavailable = 2
    }
}
