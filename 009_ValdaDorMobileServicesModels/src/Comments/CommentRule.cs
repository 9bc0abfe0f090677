using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Comments
{
    /// <summary>
    /// Rule defining how the comment works.  It can have many additional comments.
    /// </summary>
    public class CommentRule : Comment
    {
        /// <summary>
        /// Some additional comments are linked to the previous dropdown value selected e.g. a flight type combined with a airline comment.
        /// </summary>
        public bool ShouldShow { get; set; }

        /// <summary>
        /// Some comments are not required
        /// </summary
        public bool IsRequired { set; get; }

        /// <summary>
        /// Minimum character count allowed (or required) in the comment
        /// </summary
        public int MinLength { get; set; }

        /// <summary>
        /// Maximum character count allowed in the comment
        /// </summary
        public int MaxLength { get; set; }

        /// <summary>
        /// Input type for the comment: dropdown, date or list.
        /// </summary
        public InputFieldType InputType { get; set; }

        /// <summary>
        /// We can set the comment to only show up for specific sectors
        /// </summary>
        public SectorType ForSectorTypeOnly { get; set; }

        /// <summary>
        /// We can set the comment to only show up if a sector type is missing
        /// e.g. if international sector is missing & local sector is present.
        /// </summary>
        public SectorType IfSectorTypeMissing { get; set; }

        /// <summary>
        /// Attachment type
        /// </summary
        public int AttachmentTypeId { get; set; }

        /// <summary>
        /// If an attachment is uploaded, this comment may be shown as this is some additional information
        /// </summary>
        public string Description { get; set; } = "";

        /// <summary>
        /// Show this comment if a parent was selected from the dropdownValues list.
        /// </summary
        public string ShowIfParentCode { get; set; } = "";

        /// <summary>
        /// DropDown values 
        /// </summary>
        public List<CommentDropDownValue> DropdownValues { get; set; } = new List<CommentDropDownValue>();

        /// <summary>
        /// These comments are linked to other CodeIds for the hierarchical structure
        /// </summary>
        public List<CommentRule> AdditionalComments { get; set; } = new List<CommentRule>();
    }
}
