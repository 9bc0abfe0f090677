/*
 * Cart step states numbered 0 to 4; Unknown, at 0, is the default.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep
{
    public enum CartStepStatusType
    {
        Unknown = 0,
        Open = 1,
        Complete = 2,
        Locked = 3,
        Error = 4
    }
}
