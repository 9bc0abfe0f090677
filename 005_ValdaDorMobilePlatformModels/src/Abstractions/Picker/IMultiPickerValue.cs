namespace ValdaDor.Mobile.Platform.Abstractions.Picker
{
    /// <summary>
    /// A picker item shown on up to three lines; the Has* flags say which extra lines to show.
    /// </summary>
    public interface IMultiPickerValue : IPickerValue
    {
        string SecondDisplayValue { get; set; }
        bool HasSecondDisplayValue { get; set; }
        string ThirdDisplayValue { get; set; }
        bool HasThirdDisplayValue { get; set; }
    }
}
