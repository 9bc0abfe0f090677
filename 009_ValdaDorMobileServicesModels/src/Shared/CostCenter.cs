/*
 * Cost center data, plus an allocation subtype that adds the cart id, item number, amount and
 * percentage assigned to that center.
 */
namespace ValdaDor.Mobile.Services.Models.Shared
{
    public class CostCenter
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Note { get; set; }
    }

    /// <summary>
    /// Inherits Id, Name, Code and Note; Amount and Percentage are set separately, and nothing here
    /// derives one from the other.
    /// </summary>
    public class CostCenterAllocation : CostCenter
    {
        public int CartId { get; set; }
        public short ItemNumber { get; set; }
        public decimal Amount { get; set; }
        public decimal Percentage { get; set; }
    }
}
