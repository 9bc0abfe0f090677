/*
 * User status codes: None is 0 and ForcePasswordReset is 5.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum UserStatus : short
    {
        None = 0,
        ForcePasswordReset = 5
    }
}
