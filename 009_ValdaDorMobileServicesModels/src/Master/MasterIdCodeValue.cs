namespace ValdaDor.Mobile.Services.Models.Master
{
    /// <summary>
    /// A master list entry (meal, card or company type) with its id, code and value.
    /// </summary>
    public class MasterIdCodeValue
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
    }
}
