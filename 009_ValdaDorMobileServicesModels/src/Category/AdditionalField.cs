using System;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Category
{
    public class AdditionalField
    {
        public int Id { get; set; }
        public string Placeholder { get; set; }
        public string Code { get; set; }
        public bool ShowField { get; set; }

        /// <summary>
        /// Checked together with ShowField; a hidden field cannot be filled in by the user.
        /// </summary>
        public bool IsRequired { get; set; }
        public InputFieldType Type { get; set; }

        /// <summary>
        /// Casts through short, so enum values beyond the short range would wrap.
        /// </summary>
        public int TypeId => (short)Type;

        /// <summary>
        /// Order in which the fields must be displayed.
        /// </summary>
        public int FieldOrder { get; set; }

        /// <summary>
        /// Users selected value
        /// </summary
        public string Value { get; set; }

        /// <summary>
        /// Users selected date value
        /// </summary
        public DateTime DateValue { get; set; }
    }
}
