/*
 * A policy group of one company and business unit, with its rank, its default and active flags,
 * and a reason text.
 */
namespace ValdaDor.Mobile.Services.Models.Policy
{
    public class PolicyGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int CompanyId { get; set; }
        public int BusinessUnitId { get; set; }
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }
        public int Rank { get; set; }
        public string Reason { get; set; }
    }
}
