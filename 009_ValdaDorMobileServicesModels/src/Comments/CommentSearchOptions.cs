using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Comments
{
    /// <summary>
    /// Search options used to retrieve comments
    /// </summary
    public class CommentSearchOptions
    {
        /// <summary>
        /// Trip is international
        /// </summary
        public bool IsTravel { get; set; }

        /// <summary>
        /// Type of search: all comments that are required, only return comments that need attachments  etc.
        /// </summary
        public CommentRequiredType SearchType { get; set; }

        //Sector information used update the available comments
        public List<CommentSectorType> Sectors { get; set; } = new List<CommentSectorType>();
    }
}
