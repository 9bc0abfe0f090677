using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Comments
{
    /// <summary>
    /// Adds display and validation rules to a Comment. Rules nest through AdditionalComments, which
    /// holds further CommentRule instances, so the rules form a tree with no depth limit here.
    /// </summary>
    public class CommentRule : Comment
    {
        private string _description = "";
        private string _showIfParentCode = "";

        /// <summary>
        /// Starts as an empty collection, not null, so a rule with no options can be enumerated
        /// without a check. This holds only while no caller assigns null.
        /// </summary>
        private ObservableCollection<CommentDropDownValue> _dropdownValues
            = new ObservableCollection<CommentDropDownValue>();

        private ObservableCollection<CommentRule> _additionalComments = new ObservableCollection<CommentRule>();

        private bool _shouldShow;
        private bool _isRequired;
        private int _minLength;
        private int _maxLength;
        private InputFieldType _inputType;
        private int _attachmentTypeId;
        private SectorType _forSectorTypeOnly;
        private SectorType _ifSectorTypeMissing;
        private int _level;
        private Guid _groupLink;

        /// <summary>
        /// gets or sets the description. This will show when the reason for travel comment is selected
        /// </summary>
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        /// <summary>
        /// Level defaults to 0 and GroupLink to Guid.Empty. Both are stored values that nothing
        /// here computes.
        /// </summary>
        public int Level
        {
            get => _level;
            set => SetProperty(ref _level, value);
        }

        public Guid GroupLink
        {
            get => _groupLink;
            set => SetProperty(ref _groupLink, value);
        }

        /// <summary>
        /// gets or sets if this should show.
        /// </summary>
        public bool ShouldShow
        {
            get => _shouldShow;
            set => SetProperty(ref _shouldShow, value);
        }

        /// <summary>
        /// gets or sets if the comment is required.
        /// </summary>
        public bool IsRequired
        {
            get => _isRequired;
            set => SetProperty(ref _isRequired, value);
        }

        /// <summary>
        /// gets or sets the minimum number of characters allowed.
        /// </summary>
        public int MinLength
        {
            // MinLength and MaxLength both default to 0. Nothing here checks that MinLength is no
            // more than MaxLength.
            get => _minLength;
            set => SetProperty(ref _minLength, value);
        }

        /// <summary>
        /// gets or sets the maximum number of characters allowed.
        /// </summary>
        public int MaxLength
        {
            get => _maxLength;
            set => SetProperty(ref _maxLength, value);
        }

        /// <summary>
        /// gets or sets the input field type.
        /// </summary>
        public InputFieldType InputType
        {
            get => _inputType;
            set => SetProperty(ref _inputType, value);
        }

        /// <summary>
        /// gets or sets the attachment type this is for. Only used in combination with Attachment CommentType.
        /// </summary>
        public int AttachmentTypeId
        {
            get => _attachmentTypeId;
            set => SetProperty(ref _attachmentTypeId, value);
        }

        /// <summary>
        /// gets or sets which sectorType this should show for.
        /// </summary>
        public SectorType ForSectorTypeOnly
        {
            get => _forSectorTypeOnly;
            set => SetProperty(ref _forSectorTypeOnly, value);
        }

        /// <summary>
        /// gets or sets which sectorType this should show when they are missing.
        /// </summary>
        public SectorType IfSectorTypeMissing
        {
            get => _ifSectorTypeMissing;
            set => SetProperty(ref _ifSectorTypeMissing, value);
        }

        /// <summary>
        /// gets or sets the parent Comment.Code to show this under.
        /// </summary>
        public string ShowIfParentCode
        {
            // Defaults to an empty string.
            get => _showIfParentCode;
            set => SetProperty(ref _showIfParentCode, value);
        }

        /// <summary>
        /// gets or sets the dropdown values.
        /// </summary>
        public ObservableCollection<CommentDropDownValue> DropdownValues
        {
            get => _dropdownValues;
            // Assigning a new collection raises PropertyChanged for DropdownValues. Adding to the
            // existing one raises only that collection's CollectionChanged.
            set => SetProperty(ref _dropdownValues, value);
        }

        /// <summary>
        /// gets or sets the additional comments to show under this comment.
        /// </summary>
        public ObservableCollection<CommentRule> AdditionalComments
        {
            get => _additionalComments;
            // Same as DropdownValues: replacing the collection notifies here, and adding items
            // notifies only on the collection.
            set => SetProperty(ref _additionalComments, value);
        }
    }
}
