using System;
using ValdaDor.Mobile.Platform.Models.Enums;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Shared
{
    /// <summary>
    /// Simple company model with only only basic details
    /// </summary>
    public class Company
    {
        /// <summary>
        /// Gets a type id, the integer value of the <see cref="CompanyType"/> to support local policies file
        /// </summary>
        public int TypeId => (short)Type;

        /// <summary>
        /// Gets or sets the company id
        /// Used for reporting
        /// </summary>
        public int Id { get; set; } = -1;

        /// <summary>
        /// Gets or sets the <see cref="Company"/> name
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// Gets or sets the <see cref="System.Guid"/> id, a unique identifier generated here on the app
        /// </summary>
        public Guid Guid { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Gets or sets the <see cref="CompanyType"/>, used to get the policy story from the local policies file
        /// </summary>
        public CompanyType Type { get; set; } = CompanyType.Company;
    }
}
