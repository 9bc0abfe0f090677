/*
 * Picker item kinds stored in a byte, so every value must stay within 0 to 255; members cluster in
 * numbered blocks with gaps between them, and Unknown is 0.
 */
namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Picker.ValuePicker
{
    public enum ValuePickerItemType: byte
    {
        Unknown = 0,

        /// <summary>
        /// This block runs from 10 to 16, leaving 17 to 29 unused.
        /// </summary>
        AddressType = 10,
        Gender = 11,
        Seat = 12,
        TravelType = 13,
        Title = 14,
        ApprovalLimit = 15,
        Time = 16,


        /// <summary>
        /// The Master-prefixed kinds occupy 30 to 37.
        /// </summary>
        MasterBank = 30,
        MasterCardType = 31,
        MasterCompanyType = 32,
        MasterCountry = 33,
        MasterLoyaltyType = 34,
        MasterMeal = 35,
        MasterProvince = 36,
        MasterExchangeRate = 37,

        /// <summary>
        /// Business unit, cost center and company lookups take 40 to 47.
        /// </summary>
        BusinessUnits = 40,
        CostCenters = 41,
        CompanyDetailsByTypeAndName = 42,
        CompanyDetailsByName = 43,
        CartCostCenters = 44,
        CartItemCostCenters = 45,
        ExpenseBusinessUnits = 46,
        TravelBusinessUnits = 47,

        /// <summary>
        /// User lookups take 60 to 62.
        /// </summary>
        AllUsers = 60,
        UserByType = 61,
        UserInCompanyByType = 62,

        GooglePlaceSearch = 80,

        FormOfPayment = 90,
        ExpenseCategory = 91,
        TripsToLink = 92,

        /// <summary>
        /// Approval user kinds take 110 and 111.
        /// </summary>
        PopulatedApprovalUsers = 110,
        CartApprovers = 111,

        Travellers = 140,
        Cabins = 141,
        Airports = 142,
        SettlementCards = 143,
        PolicyBreachReasons = 144,
        Comments = 145,
        /// <summary>
        /// CompanyCardMessage at 146 is the highest value in use.
        /// </summary>
        CompanyCardMessage = 146
    }
}
