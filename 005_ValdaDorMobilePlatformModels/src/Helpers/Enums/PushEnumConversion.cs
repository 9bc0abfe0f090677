/*
 * Translates push-notification categories between the platform model enum and the service model
 * enum, and turns platform categories into display text and a channel identifier built from that
 * text. The two mapping methods are extension methods that pair members by name. Any member
 * without its own case goes to General. The string methods are plain static methods, and the
 * identifier method builds on the display-text method, so the two always change together.
 */
namespace ValdaDor.Mobile.Platform.Models.Helpers.Enums
{
	/// <summary>
	/// Holds no state: each method is a switch over its argument alone, so calls can come in any
	/// order.
	/// </summary>
	public static class PushEnumConversion
	{
		/// <summary>
		/// Convert data layer enum to service layer enum
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static Services.Models.Enums.PushCategoryType PushCategoryTypeToService(this Platform.Models.Enums.PushCategoryType type)
		{
			// Silent has no case here, so it falls to default and becomes General, as does any
			// integer cast to the enum outside its defined members. A round trip of Silent to the
			// service enum and back therefore gives General, not Silent. General itself also
			// reaches default and stays General.
			switch (type)
			{
				case Platform.Models.Enums.PushCategoryType.Booking:
					return Services.Models.Enums.PushCategoryType.Booking;
				case Platform.Models.Enums.PushCategoryType.Itinerary:
					return Services.Models.Enums.PushCategoryType.Itinerary; 
				case Platform.Models.Enums.PushCategoryType.TravelUpdate:
					return Services.Models.Enums.PushCategoryType.TravelUpdate; 
				case Platform.Models.Enums.PushCategoryType.Approval:
					return Services.Models.Enums.PushCategoryType.Approval;
				case Platform.Models.Enums.PushCategoryType.Expense:
					return Services.Models.Enums.PushCategoryType.Expense; 
				case Platform.Models.Enums.PushCategoryType.Finance:
					return Services.Models.Enums.PushCategoryType.Finance;
				case Platform.Models.Enums.PushCategoryType.Payment:
					return Services.Models.Enums.PushCategoryType.Payment; 
				case Platform.Models.Enums.PushCategoryType.Profile:
					return Services.Models.Enums.PushCategoryType.Profile; 
				case Platform.Models.Enums.PushCategoryType.Security:
					return Services.Models.Enums.PushCategoryType.Security; 
				case Platform.Models.Enums.PushCategoryType.Marketing:
					return Services.Models.Enums.PushCategoryType.Marketing; 
				case Platform.Models.Enums.PushCategoryType.News:
					return Services.Models.Enums.PushCategoryType.News; 
				case Platform.Models.Enums.PushCategoryType.Feedback:
					return Services.Models.Enums.PushCategoryType.Feedback; 
				default:
					return Services.Models.Enums.PushCategoryType.General;
			}
		}

		/// <summary>
		/// Convert service layer enum to data layer enum
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static Platform.Models.Enums.PushCategoryType PushCategoryTypeToData(this Services.Models.Enums.PushCategoryType type)
		{
			// Mirrors the forward switch case for case, and no branch returns Silent. Any service
			// value not listed maps to General. A new category must be added to both switches, or
			// it will quietly become General in one direction.
			switch (type)
			{
				case Services.Models.Enums.PushCategoryType.Booking:
					return Platform.Models.Enums.PushCategoryType.Booking;
				case Services.Models.Enums.PushCategoryType.Itinerary:
					return Platform.Models.Enums.PushCategoryType.Itinerary; 
				case Services.Models.Enums.PushCategoryType.TravelUpdate:
					return Platform.Models.Enums.PushCategoryType.TravelUpdate;
				case Services.Models.Enums.PushCategoryType.Approval:
					return Platform.Models.Enums.PushCategoryType.Approval;
				case Services.Models.Enums.PushCategoryType.Expense:
					return Platform.Models.Enums.PushCategoryType.Expense; 
				case Services.Models.Enums.PushCategoryType.Finance:
					return Platform.Models.Enums.PushCategoryType.Finance;
				case Services.Models.Enums.PushCategoryType.Payment:
					return Platform.Models.Enums.PushCategoryType.Payment; 
				case Services.Models.Enums.PushCategoryType.Profile:
					return Platform.Models.Enums.PushCategoryType.Profile; 
				case Services.Models.Enums.PushCategoryType.Security:
					return Platform.Models.Enums.PushCategoryType.Security; 
				case Services.Models.Enums.PushCategoryType.Marketing:
					return Platform.Models.Enums.PushCategoryType.Marketing; 
				case Services.Models.Enums.PushCategoryType.News:
					return Platform.Models.Enums.PushCategoryType.News; 
				case Services.Models.Enums.PushCategoryType.Feedback:
					return Platform.Models.Enums.PushCategoryType.Feedback;  
				default:
					return Platform.Models.Enums.PushCategoryType.General;
			}
		}

		/// <summary>
		/// Unlike the two mapping methods, this is not an extension method, so it is called as
		/// PushEnumConversion.PushCategoryToString(type). Silent and General have their own cases
		/// here, so both get real text.
		/// </summary>
		public static string PushCategoryToString(Platform.Models.Enums.PushCategoryType type)
		{
			switch (type)
			{
				case Platform.Models.Enums.PushCategoryType.Silent:
					return "Silent"; 
				case Platform.Models.Enums.PushCategoryType.Booking:
					return "Booking";
				case Platform.Models.Enums.PushCategoryType.Itinerary:
					return "Itinerary"; 
				case Platform.Models.Enums.PushCategoryType.TravelUpdate:
					// The display text holds a space that the member name lacks, so calling
					// ToString on the enum would not give the same result. The space also carries
					// into the identifier built from this text.
					return "Travel Update"; 
				case Platform.Models.Enums.PushCategoryType.Approval:
					return "Approval";
				case Platform.Models.Enums.PushCategoryType.Expense:
					return "Expense"; 
				case Platform.Models.Enums.PushCategoryType.Finance:
					return "Finance";
				case Platform.Models.Enums.PushCategoryType.Payment:
					return "Payment"; 
				case Platform.Models.Enums.PushCategoryType.Profile:
					return "Profile"; 
				case Platform.Models.Enums.PushCategoryType.Security:
					return "Security"; 
				case Platform.Models.Enums.PushCategoryType.Marketing:
					return "Marketing"; 
				case Platform.Models.Enums.PushCategoryType.News:
					return "News"; 
				case Platform.Models.Enums.PushCategoryType.Feedback:
					return "Feedback";
				case Platform.Models.Enums.PushCategoryType.General:
					return "General"; 
				// A value without a case, such as an integer cast to the enum, gives an empty
				// string rather than throwing.
				default:
					return "";
			}
		}

		/// <summary>
		/// Takes the platform enum directly. A service value must first go through
		/// PushCategoryTypeToData, which never yields Silent, so the Silent identifier is reachable
		/// only from a platform value.
		/// </summary>
		public static string PushCategoryToStringId(Platform.Models.Enums.PushCategoryType type)
		{
			// The identifier is built from the display name, so renaming a category's display text
			// also changes its channel identifier. For example, TravelUpdate gives
			// "co.za.ValdaDor.Travel Update", space included. A value with no display name gives
			// just "co.za.ValdaDor." with nothing after the dot.
			return "co.za.ValdaDor." + PushCategoryToString(type);
		}
	}
}
