/*
 * User status stored as a short, either None (0) or ForcePasswordReset (5).
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum UserStatus : short
    {
        None = 0,
        ForcePasswordReset = 5
    }
}
