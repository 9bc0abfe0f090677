using System;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Shared
{
    /// <summary>
    /// The status of the <see cref="TravelDescription"/>
    /// </summary>
    public class Status<TStatusType> where TStatusType : Enum, new()
    {
        /// <summary>
        /// Default constructor.
        /// Needed to build this class
        /// </summary>
        public Status()
        {
            // new() on an enum type gives its zero value, even when no member is defined with that
            // value.
            Type = new TStatusType();
            Description = "";
            Colour = "";
        }

        /// <summary>
        /// Constructor with <see cref="StatusType"/> as paramater
        /// </summary>
        /// <param name="type"></param>
        public Status(TStatusType type)
        {
            Type = type;
            // Same empty, non-null defaults as the parameterless constructor.
            Description = "";
            Colour = "";
        }

        /// <summary>
        /// Gets the id of <see cref="StatusType"/>
        /// </summary>
        public int Id => Convert.ToInt32(Type);

        /// <summary>
        /// Gets or sets a type of <see cref="StatusType"/>
        /// </summary>
        public TStatusType Type { get; set; }
        
        /// <summary>
        /// Gets or sets a description of <see cref="StatusType"/>
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a colour of <see cref="StatusType"/>
        /// </summary>
        public string Colour { get; set; }
    }
}
