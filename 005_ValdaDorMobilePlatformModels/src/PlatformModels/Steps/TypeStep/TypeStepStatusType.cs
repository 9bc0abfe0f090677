/*
 * Type step states numbered 0 to 4; Unknown, at 0, is the default.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.TypeStep
{
    public enum TypeStepStatusType
    {
        Unknown = 0,
        Open = 1,
        ComingSoon = 2,
        Locked = 3,
        Unavailable = 4,
    }
}
