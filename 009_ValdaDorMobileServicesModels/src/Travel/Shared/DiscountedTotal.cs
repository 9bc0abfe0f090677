namespace ValdaDor.Mobile.Services.Models.Travel.Shared
{
    /// <summary>
    /// A total after a discount: Percent off, saving Saving.
    /// </summary>
    public class DiscountedTotal : Total
    {
        public decimal Percent { get; set; }
        public decimal Saving { get; set; }
    }
}
