/*
 * Declares the profile REST calls in Services User models, and each takes the session Guid first.
 * They match most of IMyProfileRepository by name, though the repository methods take no session
 * parameter. Saves and deletes return an int, deletes take an int id, and the document, loyalty
 * and signature saves take a FileStream.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ValdaDor.Mobile.Services.Models.User;

namespace ValdaDor.Mobile.Abstractions.ServiceClients
{
    /// <summary>
    /// REST calls for the user's profile, company profile, cars, documents, loyalties, addresses
    /// and signature.
    /// </summary>
    public interface IMyProfileServiceClient
    {
        Task<UserProfile> GetUserProfile(System.Guid sessionUid);
        Task<int> SaveUserProfile(System.Guid sessionUid, UserProfile request);
        Task<UserProfileAdditional> GetUserProfileAdditional(System.Guid sessionUid);
        Task<int> SaveUserProfileAdditional(System.Guid sessionUid, UserProfileAdditional request);
        Task<UserCompanyProfile> GetUserCompanyProfile(System.Guid sessionUid);
        /// <summary>
        /// Takes UserProfileCompany, not the UserCompanyProfile type that GetUserCompanyProfile
        /// returns.
        /// </summary>
        Task<int> SaveUserCompanyProfile(System.Guid sessionUid, UserProfileCompany request);
        Task<List<UserCar>> GetUserCars(System.Guid sessionUid);
        Task<int> SaveUserCar(System.Guid sessionUid, UserCar request);
        Task<int> DeleteUserCar(System.Guid sessionUid, int id);
        Task<List<UserDocument>> GetUserDocuments(System.Guid sessionUid);
        Task<int> SaveUserDocument(System.Guid sessionUid, UserDocument request, FileStream stream);
        Task<int> DeleteUserDocument(System.Guid sessionUid, int id);
        Task<List<UserLoyalty>> GetUserLoyalties(System.Guid sessionUid);
        Task<int> SaveUserLoyalty(System.Guid sessionUid, UserLoyalty request, FileStream stream);
        Task<int> DeleteUserLoyalty(System.Guid sessionUid, int id);
        Task<List<UserAddress>> GetUserAddresses(System.Guid sessionUid);
        Task<int> SaveUserAddress(System.Guid sessionUid, UserAddress request);
        Task<int> DeleteUserAddress(System.Guid sessionUid, int id);
        /// <summary>
        /// Returns UserSignatureDetail, while the repository read returns UserSignature.
        /// </summary>
        Task<UserSignatureDetail> GetUserSignature(System.Guid sessionUid);
        Task<int> SaveUserSignature(System.Guid sessionUid, FileStream stream);
    }
}
