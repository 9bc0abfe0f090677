namespace ValdaDor.Mobile.Services.Models.Category
{
    /// <summary>
    /// Information that needs to be given to the client
    /// </summary
    public class SpecialInstruction
    {
        /// <summary>
        /// Show or hide instruction
        /// </summary
        public bool ShowCheckbox { get; set; }

        /// <summary>
        /// Description to show.
        /// </summary
        public string Description { get; set; }

        /// <summary>
        /// Users acceptance
        /// </summary
        public bool Accepted { get; set; }
    }
}
