/*
 * Picks the date template for additional fields whose value type is Date. Everything else gets the
 * text template, including a null Value, other input types and items that are not additional
 * fields.
 */
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.TemplateSelectors.Expense
{
    public class AdditionalFieldListTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TextFieldTemplate { get; set; }

        public DataTemplate DateFieldTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is AdditionalFieldValidatableObject displayItem)
            {
                // The null-conditional turns a missing Value into a null type, which reaches the
                // default branch.
                switch (displayItem.Value?.Type)
                {
                    case InputFieldType.Date:
                        return DateFieldTemplate;
                    case InputFieldType.Text:
                        return TextFieldTemplate;
                    default:
                        return TextFieldTemplate;
                }
            }

            return TextFieldTemplate;
        }
    }
}
