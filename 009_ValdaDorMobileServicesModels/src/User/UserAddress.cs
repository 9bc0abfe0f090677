/*
 * One of a user's addresses, with its type and its province each given as a code or id plus text.
 * Latitude and Longitude are non-nullable doubles, so an address with no position reads 0, 0.
 * CompanyId is nullable and may be absent.
 */
namespace ValdaDor.Mobile.Services.Models.User
{
    public class UserAddress
    {
        public int Id { get; set; }
        public bool IsDefault { get; set; }
        public string Type { get; set; }
        public string TypeDesc { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Suburb { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int ProvinceId { get; set; }
        public string Province { get; set; }
        public int? CompanyId { get; set; }
    }
}
