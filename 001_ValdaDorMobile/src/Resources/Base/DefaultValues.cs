/*
 * Named boolean constants for code that refers to true or false by name.
 */
namespace ValdaDor.Mobile.Resources.Base
{
    public static class DefaultValues
    {
        public const bool TrueValue = true;
        public const bool FalseValue = false;
    }
}
