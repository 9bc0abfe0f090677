namespace ValdaDor.Mobile.Services.Models.Enums
{
    /// <summary>
    /// Values step by 100; Warning and Failure differ from the display status numbers.
    /// </summary>
    public enum OcrStatusType : short
    {
        NotSentForOcr = 0,
        Pending = 100,
        Successful = 200,
        Warning = 300, // The OCR process has finished but there has been a warning such as duplicate invoice or the receipt was not a taxinvoice.
        Failure = 400 // The OCR process has finished but has encountered an error.
    }
}
