using System;

namespace ValdaDor.Mobile.Extensions.Extensions
{
    /// <summary>
    /// Reflection helpers on Type.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// True for the types a single value check can judge: primitives (numbers, bool, char),
        /// enums, string, decimal and Guid. Dates, times, collections and classes are not simple.
        /// </summary>
        public static bool IsSimpleType(this Type type)
        {
            return type.IsPrimitive
                   || type.IsEnum
                   || type == typeof(string)
                   || type == typeof(decimal)
                   || type == typeof(Guid);
        }
    }
}
