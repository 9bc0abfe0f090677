using System;
using System.ComponentModel.DataAnnotations;
using Prism.Mvvm;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Abstractions.Picker;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Shared
{
    /// <summary>
    /// Each instance gets a random Guid, so two User objects with the same Id differ by Guid unless
    /// it is copied across. Id stays -1 until assigned. UserExtraDetail adds strings that start
    /// empty, never null.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Gets or sets the user id
        /// </summary>
        public int Id { get; set; } = -1;

        /// <summary>
        /// Gets or sets the unique <see cref="User"/> Guid, used specifically for searching travellers
        /// </summary>
        public Guid Guid { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Gets or Sets the <see cref="User"/> name
        /// </summary>
        public string Name { get; set; } = "";
    }


    /// <summary>
    /// Class to hold User details.
    /// as we need more extra detail for trips, the <see cref="UserExtraDetail"/> contains 
    /// extra information
    /// </summary>
    public class UserExtraDetail : User
    {
        /// <summary>
        /// Gets or Sets the job title of a <see cref="User"/>
        /// </summary>
        public string JobTitle { get; set; } = "";

        /// <summary>
        /// Gets or Sets the email of a <see cref="User"/>
        /// </summary>
        public string EmailAddress { get; set; } = "";

        /// <summary>
        /// Gets or Sets the employee number of a <see cref="User"/>
        /// </summary>
        public string EmployeeNumber { get; set; } = "";

        /// <summary>
        /// Gets or Sets the phone number of a <see cref="User"/>
        /// </summary>
        public string MobileNumber { get; set; } = "";
    }
}
