/*
 * Sector whose Id has no storage of its own and always equals the integer value of its Type enum.
 */
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Shared
{
    public class Sector
    {
        /// <summary>
        /// There is no setter, so changing Type changes Id.
        /// </summary>
        public int Id
        {
            get { return (int)Type; }
        }
        public SectorType Type { get; set; }
        public string Description { get; set; }
    }
}
