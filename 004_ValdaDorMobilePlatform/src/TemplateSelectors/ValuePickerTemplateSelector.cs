/*
 * Gives items that implement IMultiPickerValue the multi-value picker template, and every other
 * item, including null, the single-value one.
 */
using Xamarin.Forms;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.TemplateSelectors
{
    public class ValuePickerTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SingleValuePickerTemplate { get; set; }

        public DataTemplate MultiValuePickerTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Only the interface is tested, not how many values are selected.
            if (item is IMultiPickerValue)
                return MultiValuePickerTemplate;

            return SingleValuePickerTemplate;
        }
    }
}
