/*
 * Company record whose TypeId has no storage of its own and is read back from the Type enum on
 * every access.
 */
using System;

using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Shared
{
    public class Company
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Guid Guid { get; set; }
        /// <summary>
        /// Read-only: casts Type to short and then widens it to int, so a Type whose value is 2
        /// yields 2, while a value outside the short range is narrowed to 16 bits.
        /// </summary>
        public int TypeId
        {
            get { return (short)this.Type; }
        }
        public CompanyType Type { get; set; }
    }
}
