namespace ValdaDor.Mobile.Services.Models.Company
{
    /// <summary>
    /// Rules used by the app
    /// </summary
    public class CompanyRules
    {
        /// <summary>
        /// Used for testing. Enables mock forms of pay & credit cards etc.
        /// </summary
        public bool IsTestCompany { get; set; }

        /// <summary>
        /// Multiple bundle fees for a multi-sector journey.
        /// </summary
        public bool EnableMultiBundleFees { get; set; }

        /// <summary>
        /// Default split for bundle & consultant fees when there are multiple bundles.
        /// </summary>
        public bool DefaultConsultantFeesToOnline { get; set; }

        /// <summary>
        /// Hide instruction from consultant field
        /// </summary>
        public bool DisableConsultantInstruction { get; set; }

        /// <summary>
        /// Booking will create a card against the user's group. (Requires payments)
        /// </summary>
        public bool EnableCardCreateWhenBooking { get; set; }

    } // end-of-class
}
