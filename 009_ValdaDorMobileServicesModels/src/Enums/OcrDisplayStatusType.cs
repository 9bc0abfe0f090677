/*
 * OCR status for display. PotentialDuplicateReceipt and OcrStatusType.Warning share the value 300,
 * so a numeric conversion between the two enums changes the name.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum OcrDisplayStatusType : short
    {
        NotSubmittedForOcr = 0,
        Pending = 100,
        Successful = 200,
        PotentialDuplicateReceipt = 300,
        InvalidReceipt = 400,
        Warning = 500,
        Failure = 600,
        InvalidStatus = 700
    }
}
