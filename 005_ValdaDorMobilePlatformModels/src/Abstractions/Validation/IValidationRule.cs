namespace ValdaDor.Mobile.Platform.Abstractions.Validation
{
    /// <summary>
    /// One rule a validatable value must pass; Check returns false when the value breaks it and
    /// ValidationMessage is then shown to the user.
    /// </summary>
    public interface IValidationRule
    {
        string ValidationMessage { get; set; }

        bool Check(object value);
    }
}
