namespace ValdaDor.Mobile.Services.Models.Enums
{
    /// <summary>
    /// Byte-backed kind of a custom push payload.
    /// </summary>
    public enum PushCustomPayloadType : byte
    {
		CorporateStatusUpdate = 1,
		BookingStatusUpdate = 2,
		// The push handler names the two kinds by these shorter names.
		CorporateUpdate = CorporateStatusUpdate,
		BookingUpdate = BookingStatusUpdate,
    }
}
