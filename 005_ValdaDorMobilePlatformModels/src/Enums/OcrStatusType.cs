/*
 * Tracks OCR progress in hundreds; an unset value reads as NotSentForOcr, which is 0.
 */
namespace ValdaDor.Mobile.Platform.Models.Enums
{
    public enum OcrStatusType: short
    {
        NotSentForOcr = 0,
        Pending = 100,
        Successful = 200,
        Warning = 300,
        Failure = 400
    }
}
