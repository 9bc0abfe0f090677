/*
 * Declares attribute types that C# nullable annotations are recorded with. They are found by
 * namespace and name and kept internal to this assembly.
 */
using System;


namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Empty marker attribute that carries no data.
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute
    {

    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
      AttributeTargets.Class |
      AttributeTargets.Event |
      AttributeTargets.Field |
      AttributeTargets.GenericParameter |
      AttributeTargets.Parameter |
      AttributeTargets.Property |
      AttributeTargets.ReturnValue,
      AllowMultiple = false,
      Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        /// <summary>
        /// A single byte is wrapped into a one-element array so both constructors expose the value
        /// as an array; passing 1 yields { 1 }.
        /// </summary>
        public NullableAttribute(byte a)
        {
            NullableFlags = new[] { a };
        }

        public NullableAttribute(byte[] a)
        {
            // The given array is stored by reference, not copied.
            NullableFlags = a;
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
      AttributeTargets.Class |
      AttributeTargets.Delegate |
      AttributeTargets.Interface |
      AttributeTargets.Method |
      AttributeTargets.Struct,
      AllowMultiple = false,
      Inherited = false)]
    internal sealed partial class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte a)
        {
            Flag = a;
        }
    }
}
