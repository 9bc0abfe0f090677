namespace ValdaDor.Mobile.Services.Models.Travel.Shared
{
    /// <summary>
    /// Amounts of one priced item, excluding and including tax, in CurrencyCode.
    /// </summary>
    public class Total
    {
        public decimal TotalExcl { get; set; }
        public decimal Tax { get; set; }
        public decimal TotalIncl { get; set; }
        public string CurrencyCode { get; set; }
    }
}
