/*
 * Holds the ISO 4217 code for the South African rand.
 */
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.Constants
{
    public static class GeneralConstants
    {
        public const string SouthAfricanRand = "ZAR";
    }
}
