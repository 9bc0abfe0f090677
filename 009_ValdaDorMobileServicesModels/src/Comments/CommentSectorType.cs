using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Comments
{
    /// <summary>
    /// Sector the comments should be added to
    /// </summary>
    public class CommentSectorType
    {
        /// <summary>
        /// Type of sector
        /// </summary>
        public SectorType SectorType { get; set; }

        /// <summary>
        /// Locality of the sector (international, domestic & local)
        /// </summary>
        public Locality Locality { get; set; }

        /// <summary>
        /// Start location of the sector
        /// </summary>
        public string StartLocation { get; set; } = "";

        /// <summary>
        /// End location of the sector
        /// </summary>
        public string EndLocation { get; set; } = "";
    }
}
