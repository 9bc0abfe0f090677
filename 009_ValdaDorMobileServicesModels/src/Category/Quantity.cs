namespace ValdaDor.Mobile.Services.Models.Category
{
    /// <summary>
    /// Quantity (unit) with a charge applied.
    /// </summary>
    public class Quantity
    {
        /// <summary>
        /// Description of the quantity e.g. per km
        /// </summary
        public string Description { get; set; }

        /// <summary>
        /// Rate per quantity e.g. 3.40
        /// </summary
        public decimal Rate { get; set; }

        /// <summary>
        /// Currency code of the rate
        /// </summary
        public string CurrencyCode { get; set; }
    }
}
