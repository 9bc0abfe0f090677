/*
 * Extends a payment card with the name, surname and employee number of its user.
 */
namespace ValdaDor.Mobile.Services.Models.CreditCard
{
    public class CreditCardUser : CreditCard
    {
        public string UserName { get; set; }
        public string UserSurname { get; set; }
        public string UserEmployeeNo { get; set; }
    }
}
