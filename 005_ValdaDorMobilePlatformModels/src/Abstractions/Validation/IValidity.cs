namespace ValdaDor.Mobile.Platform.Abstractions.Validation
{
    /// <summary>
    /// Marks a validatable value; change listeners receive the value that changed through it.
    /// </summary>
    public interface IValidity
    {
    }
}
