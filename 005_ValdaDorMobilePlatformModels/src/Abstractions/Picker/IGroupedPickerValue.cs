namespace ValdaDor.Mobile.Platform.Abstractions.Picker
{
    /// <summary>
    /// A picker item that the grouped picker files under the header held in Group.
    /// </summary>
    public interface IGroupedPickerValue : IPickerValue
    {
        string Group { get; set; }
    }
}
