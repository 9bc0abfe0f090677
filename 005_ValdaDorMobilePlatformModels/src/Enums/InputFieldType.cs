/*
 * Each field type is a distinct power of two from 1 to 512, so values OR-ed together never
 * overlap.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum InputFieldType : short
    {
        Date = 1,
        Text = 2,
        Numeric = 4,
        Dropdown = 8,
        Checkbox = 16,
        Approver = 32,
        Attachment = 64,
        CurrencyValue = 128,
        Email = 256,
        Phone = 512
    }
}
