/*
 * Generic status that pairs an enum value with a description and colour, and exposes the enum's
 * integer value as Id.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Shared
{
    public class Status<TStatusType> where TStatusType: Enum
    {
        /// <summary>
        /// Starts at the enum's zero value, so Id reads 0 until Type is set.
        /// </summary>
        private TStatusType _type = default(TStatusType);

        public int Id {
            // Convert.ToInt32 reads the enum through IConvertible and throws OverflowException if
            // the underlying value falls outside the int range.
            get { return Convert.ToInt32(this.Type); }
        }
        public TStatusType Type { get => _type; set => _type = value; }
        public string Description { get; set; }
        public string Colour{ get; set; }
    }
}
