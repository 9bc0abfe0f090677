/*
 * A province from the master list, with a flag for whether it is active.
 */
namespace ValdaDor.Mobile.Services.Models.Master
{
    public class MasterProvince
    {
        public int Id { get; set; }
        public string Province { get; set; }
        public bool IsActive { get; set; }
    }
}
