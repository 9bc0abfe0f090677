using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Comments
{
    /// <summary>
    /// Option in a comment dropdown. TypeId casts Type to byte, so enum values above 255 would
    /// wrap. When ShowTextBox is set the user may also type free text alongside the choice, and
    /// SectorType limits which sectors the option applies to.
    /// </summary>
    public class CommentDropDownValue
    {
        /// <summary>
        /// Id of the dropdown value.  This may be a TransportType Id, DestinationType Id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Code of the dropdown value - this could be a identified such as a TransportType Code.
        /// </summary
        public string Code { get; set; } = "";

        /// <summary>
        /// Value of the dropdown value.  This could be a TransportType, DestinationType etc.
        /// </summary
        public string Value { get; set; } = "";

        /// <summary>
        /// Comment type Id
        /// </summary
        public int TypeId => (byte) Type;

        /// <summary>
        /// What type of additional comment is this? These can be as simple as dropdown values (Flight Type) or ability to enter comments (Reason for Compassion or hotel specific comments)
        /// </summary
        public CommentType Type { get; set; }

        /// <summary>
        /// In some cases a dropdown may have a text input so that the user can essentially provide an 'other' answer. 
        /// </summary>
        public bool ShowTextBox { get; set; }

        /// <summary>
        /// Some dropdown values may pertain to a specific sector type e.g. international / domestic / railway etc.
        /// </summary>
        public SectorType SectorType { get; set; }
    }
}
