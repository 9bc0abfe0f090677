/*
 * Declares the async profile operations in Platform model types: reads return Result wrappers,
 * while every save and delete returns ResultPrimitive<int>. Saves take ContextModels types rather
 * than the data models that reads return. Cars, documents, loyalties and addresses each follow a
 * list, save and delete-by-int-id pattern, and the document and loyalty saves also take a
 * FileStream. Only the user profile and company profile reads take a getCached flag, and it
 * defaults to false.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;

namespace ValdaDor.Mobile.Abstractions.Repository
{
    /// <summary>
    /// Reads and saves the signed-in user's profile, company profile, cars, documents,
    /// loyalties, addresses and signature.
    /// </summary>
    public interface IMyProfileRepository
    {
        Task<Result<UserProfile>> GetUserProfile(bool getCached = false);
        Task<ResultPrimitive<int>> SaveUserProfile(UserProfileContext profile);
        Task<Result<UserProfileAdditional>> GetUserProfileAdditional();
        Task<ResultPrimitive<int>> SaveUserProfileAdditional(UserProfileAdditionalContext profile);
        Task<Result<UserProfileCompany>> GetUserCompanyProfile(bool getCached = false);
        Task<ResultPrimitive<int>> SaveUserCompanyProfile(UserCompanyProfileContext request);
        Task<Result<List<UserCar>>> GetUserCars();
        Task<ResultPrimitive<int>> SaveUserCar(UserCarContext request);
        Task<ResultPrimitive<int>> DeleteUserCar(int carId);
        /// <summary>
        /// Returns the same Result&lt;List&lt;UserDocument&gt;&gt; shape as GetUserDocuments and
        /// has no counterpart by name in IMyProfileServiceClient.
        /// </summary>
        Task<Result<List<UserDocument>>> SyncUserPassportsAndVisas();
        Task<Result<List<UserDocument>>> GetUserDocuments();
        Task<ResultPrimitive<int>> SaveUserDocument(UserDocumentContext request, FileStream stream);
        Task<ResultPrimitive<int>> DeleteUserDocument(int documentId);
        Task<Result<List<UserLoyalty>>> GetUserLoyalties();
        Task<ResultPrimitive<int>> SaveUserLoyalty(UserLoyaltyContext request, FileStream stream);
        Task<ResultPrimitive<int>> DeleteUserLoyalty(int loyaltyId);
        Task<Result<List<UserAddress>>> GetUserAddresses();
        Task<ResultPrimitive<int>> SaveUserAddress(UserAddressContext request);
        Task<ResultPrimitive<int>> DeleteUserAddress(int addressId);
        Task<Result<UserSignature>> GetUserSignature();
        /// <summary>
        /// Takes only the stream, with no context object, unlike the other saves.
        /// </summary>
        Task<ResultPrimitive<int>> SaveUserSignature(FileStream signatureStream);
    }
}
