using System;
using System.ComponentModel;
using System.Reflection;

namespace ValdaDor.Mobile.Extensions.Extensions
{
    /// <summary>
    /// Conversions to and from enum values.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Converts a stored number, such as a short TypeId or an int status Id, to the enum member
        /// with that value. Another enum converts by member name, the way the app and service
        /// enums are paired. A number that matches no member still converts, as a cast would.
        /// </summary>
        public static TEnum ToEnum<TEnum>(this object value) where TEnum : struct, Enum
        {
            if (value is Enum enumValue)
                return (TEnum)Enum.Parse(typeof(TEnum), enumValue.ToString());

            return (TEnum)Enum.ToObject(typeof(TEnum), value);
        }

        /// <summary>
        /// The text of the member's Description attribute, or the member name when it has none,
        /// e.g. SectorType.ExpenseClaims gives "Expense Claims" and SectorType.All gives "All".
        /// </summary>
        public static string ToDescription(this Enum value)
        {
            var name = value.ToString();
            var field = value.GetType().GetField(name);
            var attribute = field?.GetCustomAttribute<DescriptionAttribute>();

            return attribute?.Description ?? name;
        }
    }
}
