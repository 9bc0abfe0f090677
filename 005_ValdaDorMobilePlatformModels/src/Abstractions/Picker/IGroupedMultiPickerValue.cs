namespace ValdaDor.Mobile.Platform.Abstractions.Picker
{
    /// <summary>
    /// A picker item that is both grouped and shown on several lines.
    /// </summary>
    public interface IGroupedMultiPickerValue : IGroupedPickerValue, IMultiPickerValue
    {
    }
}
