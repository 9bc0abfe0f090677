/*
 * Credit card extended with the holder's user name, surname and employee number, each starting
 * empty.
 */
namespace ValdaDor.Mobile.Platform.Models.DataModels.CreditCard
{
    public class CreditCardUser : CreditCard
    {
        public string UserName { get; set; } = "";

        public string UserSurname { get; set; } = "";

        public string UserEmployeeNo { get; set; } = "";
    }
}
