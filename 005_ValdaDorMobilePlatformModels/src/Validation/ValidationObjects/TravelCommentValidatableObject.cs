/*
 * Holds a Comment as its validated value, plus a parent Guid and a CommentRule that is null by
 * default; Validate reads neither of these.
 */
using System;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using ValdaDor.Mobile.Platform.Models.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects
{
    public class TravelCommentValidatableObject : ValidatableObject<Comment>
    {
        public Guid ParentLink { get; set; }

        public CommentRule Rules { get; set; } = null;
    }
}
