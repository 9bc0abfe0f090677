/*
 * Scopes travel as Local, Regional or International; Local, at 0, is the default.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum Locality
    {
        Local = 0,
        Regional = 1,
        International = 2
    }
}
