/*
 * Builds the relative request paths of the central service. Every path starts with the shared
 * prefix, and nothing is kept between calls except that constant. Fixed endpoints add a constant
 * suffix to the prefix. The other endpoints place ids, guids, booleans and enum numbers in path
 * segments, and pass free text through the escape helper. No result begins with a slash.
 */
using System;
using ValdaDor.Mobile.Services.Models.Enums;

namespace ValdaDor.Mobile.Services.Models.Settings
{
    /// <summary>
    /// Paths of the central service: sign-in, site messages, attachments, the user's profile and
    /// the company, user and master searches. Free-text values go in the query string, escaped, so
    /// an empty value still gives a valid path.
    /// </summary>
    public static class CentralServiceConstants
    {
        /// <summary>
        /// This is the only prefix, so changing it moves every endpoint at once. It has no trailing
        /// slash because each suffix below supplies its own leading slash.
        /// </summary>
        private static readonly string _servicePath = "Central/api";

        /// <summary>
        /// Turns null into an empty string before percent-encoding, so Uri.EscapeDataString never
        /// receives null. For example, "a b&amp;c" becomes "a%20b%26c", so the ampersand cannot
        /// start a new query parameter.
        /// </summary>
        private static string escape(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }

        #region Auth

        public static string Login()
        {
            return _servicePath + "/Auth/Login";
        }

        public static string Logout()
        {
            return _servicePath + "/Auth/Logout";
        }

        public static string RefreshSession()
        {
            return _servicePath + "/Auth/Session/Refresh";
        }

        /// <summary>
        /// The guid is interpolated in its default hyphenated form, such as
        /// .../Auth/Session/Valid/3f2504e0-4f89-11d3-9a0c-0305e82c3301.
        /// </summary>
        public static string IsSessionValid(Guid sessionUid)
        {
            return $"{_servicePath}/Auth/Session/Valid/{sessionUid}";
        }

        public static string Register()
        {
            return _servicePath + "/Auth/Register";
        }

        /// <summary>
        /// The address is escaped into the query string, so a plus sign arrives as %2B rather than
        /// being read as a space. A null address gives ...Forgot?emailAddress= with an empty value.
        /// </summary>
        public static string ForgotPassword(string emailAddress)
        {
            return $"{_servicePath}/Auth/Password/Forgot?emailAddress={escape(emailAddress)}";
        }

        public static string UpdatePassword()
        {
            return _servicePath + "/Auth/Password/Update";
        }

        public static string PasswordRules()
        {
            return _servicePath + "/Auth/Password/Rules";
        }

        /// <summary>
        /// The booleans are interpolated as True or False. For example, SsoSettings(null, false,
        /// true) gives Central/api/Auth/Sso/Settings/False/True?emailAddress=.
        /// </summary>
        public static string SsoSettings(string emailAddress, bool isLeisure, bool isMobile)
        {
            return $"{_servicePath}/Auth/Sso/Settings/{isLeisure}/{isMobile}?emailAddress={escape(emailAddress)}";
        }

        public static string GetMobileAppVersions()
        {
            return _servicePath + "/App/Version/Mobile";
        }

        #endregion Auth

        #region Site messages

        public static string GetSiteMessages()
        {
            return _servicePath + "/SiteMessage/List";
        }

        /// <summary>
        /// UpdateSiteMessage(7, true) gives Central/api/SiteMessage/Update/7/True.
        /// </summary>
        public static string UpdateSiteMessage(int messageId, bool markAsRead)
        {
            return $"{_servicePath}/SiteMessage/Update/{messageId}/{markAsRead}";
        }

        #endregion Site messages

        #region Attachments

        public static string AttachmentAdd()
        {
            return _servicePath + "/Attachment/Add";
        }

        /// <summary>
        /// Takes the same guid as AttachmentViewJson; only the File or Json segment tells the two
        /// endpoints apart.
        /// </summary>
        public static string AttachmentViewFile(Guid guid)
        {
            return $"{_servicePath}/Attachment/View/File/{guid}";
        }

        public static string AttachmentViewJson(Guid guid)
        {
            return $"{_servicePath}/Attachment/View/Json/{guid}";
        }

        #endregion Attachments

        #region User profile

        public static string GetUserProfile()
        {
            return _servicePath + "/User/Profile";
        }

        public static string SaveUserProfile()
        {
            return _servicePath + "/User/Profile/Save";
        }

        public static string GetUserProfileAdditional()
        {
            return _servicePath + "/User/Profile/Additional";
        }

        public static string SaveUserProfileAdditional()
        {
            return _servicePath + "/User/Profile/Additional/Save";
        }

        public static string GetUserCompanyProfile()
        {
            return _servicePath + "/User/Profile/Company";
        }

        public static string SaveUserCompanyProfile()
        {
            return _servicePath + "/User/Profile/Company/Save";
        }

        public static string GetUserSignature()
        {
            return _servicePath + "/User/Signature";
        }

        public static string SaveUserSignature()
        {
            return _servicePath + "/User/Signature/Save";
        }

        public static string GetUserAddresses()
        {
            return _servicePath + "/User/Address/List";
        }

        public static string SaveUserAddress()
        {
            return _servicePath + "/User/Address/Save";
        }

        /// <summary>
        /// DeleteUserAddress(12) gives Central/api/User/Address/Delete/12. The car, document and
        /// loyalty deletes below follow the same pattern.
        /// </summary>
        public static string DeleteUserAddress(int id)
        {
            return $"{_servicePath}/User/Address/Delete/{id}";
        }

        public static string GetUserCars()
        {
            return _servicePath + "/User/Car/List";
        }

        public static string SaveUserCar()
        {
            return _servicePath + "/User/Car/Save";
        }

        public static string DeleteUserCar(int id)
        {
            return $"{_servicePath}/User/Car/Delete/{id}";
        }

        public static string GetUserDocuments()
        {
            return _servicePath + "/User/Document/List";
        }

        public static string SaveUserDocument()
        {
            return _servicePath + "/User/Document/Save";
        }

        public static string DeleteUserDocument(int id)
        {
            return $"{_servicePath}/User/Document/Delete/{id}";
        }

        public static string GetUserLoyalties()
        {
            return _servicePath + "/User/Loyalty/List";
        }

        public static string SaveUserLoyalty()
        {
            return _servicePath + "/User/Loyalty/Save";
        }

        public static string DeleteUserLoyalty(int id)
        {
            return $"{_servicePath}/User/Loyalty/Delete/{id}";
        }

        /// <summary>
        /// GetUserCards(true) gives Central/api/User/Card/List/True.
        /// </summary>
        public static string GetUserCards(bool activeOnly)
        {
            return $"{_servicePath}/User/Card/List/{activeOnly}";
        }

        public static string AddUserCard()
        {
            return _servicePath + "/User/Card/Add";
        }

        /// <summary>
        /// The card guid and the status are both path segments, so setting a card inactive ends in
        /// /False.
        /// </summary>
        public static string SetUserCardStatus(Guid cardId, bool status)
        {
            return $"{_servicePath}/User/Card/Status/{cardId}/{status}";
        }

        #endregion User profile

        #region Search

        public static string GetUsersByValue(string searchValue)
        {
            return $"{_servicePath}/Search/User?searchValue={escape(searchValue)}";
        }

        public static string GetUserExactOrDetail()
        {
            return _servicePath + "/Search/User/ExactOrDetail";
        }

        public static string GetUserDetailTextById(int userId)
        {
            return $"{_servicePath}/Search/User/Detail/{userId}";
        }

        /// <summary>
        /// The enum is sent as its underlying number, not its name, so renumbering UserTypes
        /// members changes every request. For example, a member worth 2 with the search "van der"
        /// gives Central/api/Search/User/Type/2?searchValue=van%20der.
        /// </summary>
        public static string GetUserByUserType(UserTypes userType, string searchValue)
        {
            return $"{_servicePath}/Search/User/Type/{(int)userType}?searchValue={escape(searchValue)}";
        }

        public static string SearchCompanyUsersByUserType(UserTypes userType, string searchValue)
        {
            return $"{_servicePath}/Search/Company/User/Type/{(int)userType}?searchValue={escape(searchValue)}";
        }

        public static string GetCompanyDetailsByTypeAndName(int type, string companyName)
        {
            return $"{_servicePath}/Search/Company/Type/{type}?companyName={escape(companyName)}";
        }

        public static string GetCompanyDetailsByName(string companyName)
        {
            return $"{_servicePath}/Search/Company?companyName={escape(companyName)}";
        }

        public static string GetCompanyNameById(int companyId)
        {
            return $"{_servicePath}/Search/Company/Name/{companyId}";
        }

        /// <summary>
        /// companyId goes in the path and name in the escaped query. A name of "A&amp;B" becomes
        /// name=A%26B.
        /// </summary>
        public static string SearchBusinessUnits(int companyId, string name)
        {
            return $"{_servicePath}/Search/BusinessUnit/{companyId}?name={escape(name)}";
        }

        public static string GetBusinessUnitOperationType(int companyId)
        {
            return $"{_servicePath}/Search/BusinessUnit/OperationType/{companyId}";
        }

        /// <summary>
        /// The segments run company, business unit, active type number, row limit number, then the
        /// escaped name. For example, (3, 5, "ops", a member worth 1, a member worth 2) gives
        /// Central/api/Search/CostCenter/3/5/1/2?name=ops.
        /// </summary>
        public static string SearchCostCenters(int companyId, int businessUnitId, string name, ActiveType activeType, RowLimitType rowLimit)
        {
            return $"{_servicePath}/Search/CostCenter/{companyId}/{businessUnitId}/{(int)activeType}/{(int)rowLimit}?name={escape(name)}";
        }

        #endregion Search

        #region Master

        public static string GetCountries()
        {
            return _servicePath + "/Master/Country/List";
        }

        public static string GetProvinces()
        {
            return _servicePath + "/Master/Province/List";
        }

        public static string GetBanks()
        {
            return _servicePath + "/Master/Bank/List";
        }

        public static string GetLoyaltyTypes()
        {
            return _servicePath + "/Master/LoyaltyType/List";
        }

        public static string GetMealTypes()
        {
            return _servicePath + "/Master/MealType/List";
        }

        public static string GetCardTypes()
        {
            return _servicePath + "/Master/CardType/List";
        }

        public static string GetCompanyTypes()
        {
            return _servicePath + "/Master/CompanyType/List";
        }

        public static string GetExchangeRates(string filter)
        {
            return $"{_servicePath}/Master/ExchangeRate/List?filter={escape(filter)}";
        }

        /// <summary>
        /// Both codes are escaped as path segments, so a slash inside a code becomes %2F and cannot
        /// split the path. For example, ("ZAR", "USD") gives
        /// Central/api/Master/ExchangeRate/ZAR/USD, while a null code gives an empty segment such
        /// as ExchangeRate//USD.
        /// </summary>
        public static string GetExchangeRate(string fromCurrency, string toCurrency)
        {
            return $"{_servicePath}/Master/ExchangeRate/{escape(fromCurrency)}/{escape(toCurrency)}";
        }

        #endregion Master
    }
}
