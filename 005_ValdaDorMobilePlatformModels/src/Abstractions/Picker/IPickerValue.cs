namespace ValdaDor.Mobile.Platform.Abstractions.Picker
{
    /// <summary>
    /// An item the value picker can list: Id tells items apart, DisplayValue is the text shown
    /// and Icon an optional glyph beside it.
    /// </summary>
    public interface IPickerValue
    {
        int Id { get; set; }
        string DisplayValue { get; set; }
        string Icon { get; set; }
    }
}
