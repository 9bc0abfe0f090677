/*
 * A bank from the master list, with its branch code.
 */
namespace ValdaDor.Mobile.Services.Models.Master
{
    public class MasterBank
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string BranchCode { get; set; }
    }
}
