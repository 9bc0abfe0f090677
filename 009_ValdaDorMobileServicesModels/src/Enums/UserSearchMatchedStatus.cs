namespace ValdaDor.Mobile.Services.Models.Enums
{
    /// <summary>
    /// Each value is a distinct bit, so matched fields can be combined in one value.
    /// </summary>
    public enum UserSearchMatchedStatus : short
    { 
		Email = 2,
		IdNumber = 4,
		MobileNo = 8,
		FirstName = 16,
		Surname = 32,
		EmployeeNo = 64,
		AllFields = 128,
		EmailStart = 256,
		IdNumberStart = 512,
		MobileNoStart = 1024,
		FirstNameStart = 2048,
		SurnameStart = 4096,
		EmployeeNoStart = 8192,
	}
}
