/*
 * Passes when the value implements non-generic ICollection and has at least one item. Arrays and
 * List<T> qualify, while null, HashSet<T> and lazy sequences fail.
 */
using System.Collections;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class ListHasItemsRule : IValidationRule
    {
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (!(value is ICollection collection))
            {
                return false;
            }

            return collection.Count > 0;
        }
    }
}
