/*
 * Display states step by hundreds, but Warning is 500 here and 300 in OcrStatusType, so numbers do
 * not cast across.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum OcrDisplayStatusType
    {
        NotSubmittedForOcr = 0,
        Pending = 100,
        Successful = 200,
        PotentialDuplicateReceipt = 300,
        InvalidReceipt = 400,
        Warning = 500,
        Failure = 600,
        InvalidStatus = 700,
    }
}
