/*
 * Works out one locality for a trip from its start and end MasterLocation values, returning the
 * wider of the two on the order Local, Regional, International, so for example a Regional start
 * with a Local end gives Regional.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.Helpers
{
    /// <summary>
    /// This class contains all Locality related helper methods.
    /// </summary>
    public static class LocalityHelper
    {
        /// <summary>
        /// This method gets a <see cref="Locality"/>.
        /// </summary>
        /// <param name="startLocation">The start <see cref="MasterLocation"/>.</param>
        /// <param name="endLocation">The end <see cref="MasterLocation"/>.</param>
        /// <returns>The <see cref="Locality"/>.</returns>
        public static Locality GetLocality(MasterLocation startLocation, MasterLocation endLocation)
        {
            // Both locations are dereferenced directly, so passing null for either throws a
            // NullReferenceException.
            var startLocality = startLocation.Locality;
            var endLocality = endLocation.Locality;

            switch (startLocality)
            {
                case Locality.Local when endLocality == Locality.Local:
                    return Locality.Local;
                case Locality.Local when endLocality == Locality.Regional:
                    return Locality.Regional;
                case Locality.Local when endLocality == Locality.International:
                    return Locality.International;
                // A Regional start with a Local or Regional end stays Regional.
                case Locality.Regional when endLocality == Locality.Local || endLocality == Locality.Regional:
                    return Locality.Regional;
                case Locality.Regional when endLocality == Locality.International:
                    return Locality.International;
                case Locality.International when endLocality == Locality.Local:
                    return Locality.International;
                // An International start gives International for each of the three named ends.
                case Locality.International when endLocality == Locality.Regional || endLocality == Locality.International:
                    return Locality.International;
                // Reached only when the start or the end locality is none of Local, Regional or
                // International, and then falls back to Local.
                default:
                    return Locality.Local;
            }
        }
    }
}
