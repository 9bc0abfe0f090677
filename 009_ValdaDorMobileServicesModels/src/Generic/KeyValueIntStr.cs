namespace ValdaDor.Mobile.Services.Models.Generic
{
    /// <summary>
    /// Generic Key Value pair
    /// </summary>
    public class KeyValueIntStr
    {
        /// <summary>
        /// Unique ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Display value
        /// </summary>
        public string Value { get; set; }
    }
}
