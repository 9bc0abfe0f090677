/*
 * Build environments numbered 0 to 3; an unset value reads as Debug (0).
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Environment
{
    public enum EnvironmentType 
    {
        Debug = 0,
        Release = 1,
        Uat = 2,
        Live = 3
    }
}
