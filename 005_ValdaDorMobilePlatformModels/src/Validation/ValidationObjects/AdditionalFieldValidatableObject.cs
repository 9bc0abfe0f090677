/*
 * Fixes ValidatableObject to an AdditionalField value and adds no members of its own.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Category;
using ValdaDor.Mobile.Platform.Models.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects
{
    public class AdditionalFieldValidatableObject : ValidatableObject<AdditionalField>
    {
    }
}
