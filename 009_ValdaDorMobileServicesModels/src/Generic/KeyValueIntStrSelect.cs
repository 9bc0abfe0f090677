namespace ValdaDor.Mobile.Services.Models.Generic
{
    /// <summary>
    /// Generic Key Value pair with Selected Field
    /// </summary>
    public class KeyValueIntStrSelect
    {
        /// <summary>
        /// Unique ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Display value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Value has been selected 
        /// </summary>
        public bool Selected { get; set; }
    }
}
