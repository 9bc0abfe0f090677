/*
 * Maps a free-text attachment type name onto the AttachmentType enum.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public static class AttachmentHelper
    {
        /// <summary>
        /// Get enum type.
        /// </summary>
        /// <param name="inType"></param>
        /// <returns></returns>
        public static AttachmentType GetTypeCode(string inType)
        {
            // Matching is case-insensitive through ToLower, so "Passport" and "PASSPORT" both give
            // Passport; the argument must not be null.
            switch (inType.ToLower())
            {
                case "drivers": return AttachmentType.DriversLicense;
                case "gautrain": return AttachmentType.GeneralTravel;
                case "passport": return AttachmentType.Passport;
                case "vaccinations": return AttachmentType.General;
                case "visa": return AttachmentType.Visa;
            }

            // Any unmatched name, such as "hotel", falls through to General.
            return AttachmentType.General;
        }
    }
}
