/*
 * Reads a named bool property from the checked object by reflection and passes only when that
 * property is true.
 */
using System.Linq;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class IsCheckedPropertyRule : IValidationRule
    {
        public string PropertyToCheckName { get; set; } = "";
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            // With no property name set, every value passes, null included. Once a name is set, a
            // null value fails, and so do a missing property (matched by exact, case-sensitive
            // name among public properties) and a non-bool result.
            if (string.IsNullOrEmpty(PropertyToCheckName))
                return true;

            var properties = value?.GetType()
                                  .GetProperties();
            if (properties == null)
                return false;

            var propertyInfo = properties.FirstOrDefault(x => x.Name == PropertyToCheckName);
            if (propertyInfo == default)
                return false;

            var propertyValue = propertyInfo.GetValue(value, null);
            if (!(propertyValue is bool isCheckedValue))
                return false;

            return isCheckedValue;
        }
    }
}
