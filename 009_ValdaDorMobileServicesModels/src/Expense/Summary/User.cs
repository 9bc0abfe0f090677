using System;

namespace ValdaDor.Mobile.Services.Models.Expense.Summary
{
    /// <summary>
    /// Lightweight user reference inside claim summaries; Id and Guid identify the same user.
    /// </summary>
    public class User
    {
        /// <summary>
        /// User Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// User Guid
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// User Name
        /// </summary>
        public string Name { get; set; }
    }
}
