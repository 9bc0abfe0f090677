using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Comments
{
    /// <summary>
    /// Comment used within the document
    /// </summary>
    public class Comment
    {
        /// <summary>
        /// Comment type Id
        /// </summary>
        public int TypeId => (byte) Type;

        /// <summary>
        /// Comment Type
        /// </summary
        public CommentType Type { get; set; }

        /// <summary>
        /// Unique Id of the comment.
        /// </summary>
        public int CodeId { get; set; }

        /// <summary>
        /// Code used to link comments with some rules
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// Some unique value to link this comment with a specific set of rules. 
        /// </summary>
        public string Code { get; set; } = "";

        /// <summary>
        /// Comment text entered by the user.
        /// </summary>
        public string Value { get; set; } = "";

        /// <summary>
        /// Attachment used with this comment
        /// </summary>
        public FileAttachmentDetail Attachment { get; set; }
    }
}
