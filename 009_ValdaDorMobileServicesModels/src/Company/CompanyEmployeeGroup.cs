namespace ValdaDor.Mobile.Services.Models.Company
{
    /// <summary>
    /// Employee group used to determine rules
    /// </summary>
    public class CompanyEmployeeGroup
    {
        /// <summary>
        /// Employee group specified by the travel management company
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Travel Management Company Id
        /// </summary>
        public int CompanyId { get; set; }

        /// <summary>
        /// Employee group
        /// </summary>
        public string Grade { get; set; }

        /// <summary>
        /// International flight limit
        /// </summary>
        public int FlightLimit { get; set; }

        /// <summary>
        /// Employee group active
        /// </summary
        public bool IsActive { get; set; }
    }
}
