/*
 * Checks by reflection that a named property of the given object holds a meaningful value. Check
 * rejects null, and then checkInternalValue finds the property, reads it and applies a test chosen
 * by type: collections must have items, other non-simple objects pass, strings must be non-empty,
 * chars must be letters or digits, Guids must be non-empty, bools must be true, enums must be
 * defined members and numbers must be positive.
 */
using System;
using System.Collections;
using System.Linq;
using ValdaDor.Mobile.Extensions.Extensions;
using ValdaDor.Mobile.Platform.Abstractions.Validation;

namespace ValdaDor.Mobile.Platform.Models.Validation.Rules
{
    public class IsPropertySetRule : IValidationRule
    {
        public string PropertyToCheckName { get; set; } = "";
        public string ValidationMessage { get; set; } = "";

        public bool Check(object value)
        {
            if (value == null)
                return false;

            return checkInternalValue(value);
        }

        private bool checkInternalValue(object value)
        {
            // Because Check has already rejected null, an empty name lets any non-null object
            // pass.
            if (string.IsNullOrEmpty(PropertyToCheckName))
                return true;

            var propertyInfo = value.GetType()
                                    .GetProperties()
                                    .FirstOrDefault(x => x.Name == PropertyToCheckName);
            if (propertyInfo == default)
                return false;

            var propertyValue = propertyInfo.GetValue(value, null);
            if (propertyValue == null)
                return false;

            // What counts as simple comes from the IsSimpleType extension. Any type it treats as
            // non-simple passes, unless that value is an ICollection with no items.
            if (!propertyValue.GetType()
                              .IsSimpleType())
            {
                if (propertyValue is ICollection collection)
                {
                    return collection.Count > 0;
                }

                return true;
            }

            // Whitespace-only strings count as set here, because only null or empty strings fail.
            if (propertyValue is string stringPropertyValue)
            {
                return !string.IsNullOrEmpty(stringPropertyValue);
            }

            switch (propertyValue)
            {
                case char val:
                    return char.IsLetterOrDigit(val);

                case Guid val:
                    return val != Guid.Empty;

                case bool val:
                    return val;
            }

            if (propertyValue.GetType()
                             .IsEnum)
            {
                // An enum value with no named member fails, such as 2 in an enum with members 0
                // and 1. A flags combination with no member of its own fails too.
                return Enum.IsDefined(propertyValue.GetType(), propertyValue);
            }

            // Signed types and float types pass only above zero, uint passes when nonzero, and
            // long, byte and other numeric types fall through to false.
            return propertyValue switch
            {
                decimal n => n > 0M,
                double n  => n > 0D,
                int n     => n > 0,
                short n   => n > 0,
                float n   => n > 0F,
                uint n    => n != 0u,
                _ => false
            };
        }
    }
}
