/*
 * Form field kinds, each a distinct power of two from 1 to 64.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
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
    }
}
