using System;

namespace ValdaDor.Mobile.Services.Models.Expense.Trip
{
    /// <summary>
    /// Trip an expense can be linked to; DateFrom and DateTo bound the trip and may come from
    /// different booking items.
    /// </summary>
    public class ExpenseLinkedTrip
    {
        /// <summary>
        /// Trip Reference
        /// </summary>
        public string TripReference { get; set; }

        /// <summary>
        /// Date from, this could be the prepcost date from a Forex.
        /// </summary>
        public DateTime DateFrom { get; set; }

        /// <summary>
        /// Date To, this could be the checkin date from accommodation or similar.
        /// </summary>
        public DateTime DateTo { get; set; }

        /// <summary>
        /// Trip Name
        /// </summary>
        public string Name { get; set; }
    }
}
