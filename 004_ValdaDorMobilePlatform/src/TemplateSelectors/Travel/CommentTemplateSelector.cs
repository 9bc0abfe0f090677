/*
 * Picks one of six input templates for a travel comment from its rules' input type. Unlike the
 * selectors that fall back to a default, it throws ArgumentException both for an input type with
 * no template and for an item of any other type. A list bound to it must therefore hold only
 * travel comments with a supported input type.
 */
using Xamarin.Forms;
using System;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;

namespace ValdaDor.Mobile.Platform.TemplateSelectors.Travel
{
    public class CommentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TextTemplate { get; set; }

        public DataTemplate NumericTemplate { get; set; }

        public DataTemplate DropdownTemplate { get; set; }

        public DataTemplate CheckboxTemplate { get; set; }

        public DataTemplate ApproverTemplate { get; set; }

        public DataTemplate AttachmentTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is TravelCommentValidatableObject comment)
            {
                // Rules is dereferenced directly, so a comment without rules throws
                // NullReferenceException here.
                switch (comment.Rules.InputType)
                {
                    case InputFieldType.Text:
                        return TextTemplate;

                    case InputFieldType.Numeric:
                        return NumericTemplate;

                    case InputFieldType.Dropdown:
                        return DropdownTemplate;

                    case InputFieldType.Checkbox:
                        return CheckboxTemplate;

                    case InputFieldType.Approver:
                        return ApproverTemplate;

                    case InputFieldType.Attachment:
                        return AttachmentTemplate;
                }

                // Reached for any other input type, for example Date.
                throw new ArgumentException("Input field type does not exist", nameof(item));
            }

            throw new ArgumentException("Value must be of type TravelCommentValidatableObject", nameof(item));
        }
    }
}
