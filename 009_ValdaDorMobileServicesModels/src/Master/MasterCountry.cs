/*
 * A country from the master list, with its code and its dialing code.
 */
namespace ValdaDor.Mobile.Services.Models.Master
{
    public class MasterCountry
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string DialingCode { get; set; }
    }
}
