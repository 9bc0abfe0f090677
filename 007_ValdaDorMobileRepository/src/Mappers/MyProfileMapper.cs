/*
 * Converts user-profile responses from the service layer into the app's platform models, each
 * wrapped in a Result. Every ...ToSuccess method first rejects a null response with a failed,
 * data-less Result carrying "Response was empty". Otherwise it copies fields and swaps nulls for
 * empty strings, zeros, false or fallback dates, so callers rarely see null members. Each matching
 * ...ToFailure method builds a data-less failed Result that carries a FailureType, an optional
 * exception and a user message. Most methods are synchronous and hold no state. The visa/passport
 * and signature mappers are async because they also download attachment files through the
 * IAttachmentRepository passed in.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using ValdaDor.Mobile.Abstractions.Repository;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Maps;
using ValdaDor.Mobile.Repository.Mappers.Base;
using Syncfusion.SfMaps.XForms;
using ValdaDor.Mobile.Extensions.Extensions;

namespace ValdaDor.Mobile.Repository.Mappers
{
    public class MyProfileMapper : BaseMapper
    {
        #region User Profile

        /// <summary>
        /// Maps the core profile. Most string fields become "" when null, so views can bind to them
        /// without null checks. Phone-related fields also go through ReplaceWhitespace; the ?.
        /// stops that call on null, and the result then falls back to "". DateOfBirth, IsActive,
        /// IsVerified and PolicyGroupId are copied unchanged.
        /// </summary>
        public static Result<UserProfile> UserProfileToSuccess(Services.Models.User.UserProfile response)
        {
            // A null response gives both flags false, no data and a fixed message, while the
            // failure type and exception keep their defaults. Only the ToFailure methods set
            // those.
            if (response == null)
                return new Result<UserProfile>(false, false, null, "Response was empty");

            var userProfile = new UserProfile()
            {
                UserId = response.UserId,
                Title = response.Title ?? "",
                Firstname = response.Firstname ?? "",
                Surname = response.Surname ?? "",
                NickName = response.NickName ?? "",
                Gender = response.Gender ?? default,
                IdNumber = response.IdNumber ?? "",
                DateOfBirth = response.DateOfBirth,
                Email = response.Email ?? "",
                EmailCc = response.EmailCc ?? "",
                CountryCode = response.CountryCode ?? "",
                CountryName = response.CountryName ?? "",
                MobileCountryCode = response.MobileCountryCode ?? "",
                MobileDialCode = response.MobileDialCode?.ReplaceWhitespace("") ?? "",
                MobileNo = response.MobileNo?.ReplaceWhitespace("") ?? "",
                MobileTel = response.MobileTel?.ReplaceWhitespace("") ?? "",
                WorkCountryCode = response.WorkCountryCode ?? "",
                WorkDialCode = response.WorkDialCode?.ReplaceWhitespace("") ?? "",
                WorkNo = response.WorkNo?.ReplaceWhitespace("") ?? "",
                WorkTel = response.WorkTel?.ReplaceWhitespace("") ?? "",
                SendSms = response.SendSms ?? false,
                IsSaCitizen = response.IsSaCitizen ?? false,
                IsActive = response.IsActive,
                IsVerified = response.IsVerified,
                ApprovalLimit = response.ApprovalLimit ?? 0,
                EmployeeNumber = response.EmployeeNumber ?? "",
                PolicyGroupId = response.PolicyGroupId,
                PolicyGroupName = response.PolicyGroupName ?? "",
                Code = response.Code ?? ""
            };
            // The success message is empty, which matches every other success path in this mapper.
            return new Result<UserProfile>(true, true, userProfile, "");
        }

        /// <summary>
        /// Pairs with UserProfileToSuccess for error paths. The caller chooses the FailureType, and
        /// the exception and user message are optional, so a call with only a failure type still
        /// produces a valid failed Result.
        /// </summary>
        public static Result<UserProfile> UserProfileToFailure(FailureType failureType, Exception exception = null,
            string userMessage = "")
        {
            return new Result<UserProfile>(false, false, null, userMessage, failureType, exception);
        }

        public static Result<UserProfileAdditional> UserProfileAdditionalToSuccess(
            Services.Models.User.UserProfileAdditional response)
        {
            if (response == null)
                return new Result<UserProfileAdditional>(false, false, null, "Response was empty");

            // Most text fields fall back to "". The two phone numbers go through ReplaceWhitespace
            // like those in the core profile. FriendlyHoursEmail, FriendlyHoursSms and
            // TravelSeating are copied as they are, with no fallback.
            var userProfileAdditional = new UserProfileAdditional()
            {
                UserId = response.UserId,
                DoctorsName = response.DoctorsName ?? "",
                DoctorsNumber = response.DoctorsNumber?.ReplaceWhitespace("") ?? "",
                EmergencyContactEmail = response.EmergencyContactEmail ?? "",
                EmergencyContactName = response.EmergencyContactName ?? "",
                EmergencyContactNumber = response.EmergencyContactNumber?.ReplaceWhitespace("") ?? "",
                FriendlyHoursEmail = response.FriendlyHoursEmail,
                FriendlyHoursEnd = response.FriendlyHoursEnd ?? "",
                FriendlyHoursSms = response.FriendlyHoursSms,
                FriendlyHoursStart = response.FriendlyHoursStart ?? "",
                MedicalAidNumber = response.MedicalAidNumber ?? "",
                MedicalAidName = response.MedicalAidName ?? "",
                GeneralTravelerComments = response.GeneralTravelerComments ?? "",
                TravelMeal = response.TravelMeal ?? "",
                TravelSeating = response.TravelSeating,
                TravelVip = response.TravelVip ?? "",
                VipComments = response.VipComments ?? "",
                DepartureAirport = response.DepartureAirport ?? ""
            };
            return new Result<UserProfileAdditional>(true, true, userProfileAdditional, "");
        }

        public static Result<UserProfileAdditional> UserProfileAdditionalToFailure(FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            return new Result<UserProfileAdditional>(false, false, null, userMessage, failureType, exception);
        }

        /// <summary>
        /// All company data sits under response.UserCompany. If that nested object is null, every
        /// field takes its fallback, and the method still returns success rather than failure.
        /// </summary>
        public static Result<UserProfileCompany> UserCompanyProfileToSuccess(Services.Models.User.UserCompanyProfile response)
        {
            if (response == null)
                return new Result<UserProfileCompany>(false, false, null, "Response was empty");

            var userProfileCompany = new UserProfileCompany()
            {
                UserId = response.UserCompany?.UserId ?? 0,
                AlternateUserId = response.UserCompany?.AlternateUserId ?? 0,
                BUnitId = response.UserCompany?.BUnitId ?? 0,
                BUnitName = response.UserCompany?.BUnitName ?? "",
                BookerUserId = response.UserCompany?.BookerUserId ?? 0,
                CostCenterId = response.UserCompany?.CostCenterId ?? 0,
                CostCenterName = response.UserCompany?.CostCenterName ?? "",
                DelegateUserId = response.UserCompany?.DelegateUserId,
                DelegationEndDate = response.UserCompany?.DelegationEndDate ?? DateTime.Now,
                DelegationOn = response.UserCompany?.DelegationOn ?? false,
                DelegationStartDate = response.UserCompany?.DelegationStartDate ?? DateTime.Now,
                EmployeeGroupId = response.UserCompany?.EmployeeGroupId ?? 0,
                EmployeeNumber = response.UserCompany?.EmployeeNumber ?? "",
                CompanyId = response.UserCompany?.CompanyId ?? 0,
                CompanyName = response.UserCompany?.CompanyName ?? "",
                IsActive = response.UserCompany?.IsActive ?? false,
                JobTitle = response.UserCompany?.JobTitle ?? "",
                TravelType = response.UserCompany?.TravelType ?? "",
                UserCompanyId = response.UserCompany?.UserCompanyId ?? 0
            };
            return new Result<UserProfileCompany>(true, true, userProfileCompany, "");
        }

        public static Result<UserProfileCompany> UserCompanyProfileToFailure(FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            return new Result<UserProfileCompany>(false, false, null, userMessage, failureType, exception);
        }

        #endregion

        #region User Cars

        /// <summary>
        /// An empty response list produces a successful Result holding an empty list. Only a null
        /// list counts as a failure.
        /// </summary>
        public static Result<List<UserCar>> UserCarListToSuccess(List<Services.Models.User.UserCar> response)
        {
            if (response == null)
                return new Result<List<UserCar>>(false, false, null, "Response was empty");

            var items = new List<UserCar>();
            foreach (var item in response)
                items.Add(new UserCar()
                {
                    Id = item.Id,
                    Colour = item.Colour ?? "",
                    Make = item.Make ?? "",
                    Model = item.Model ?? "",
                    RegistrationNo = item.RegistrationNo ?? ""
                });

            return new Result<List<UserCar>>(true, true, items, "");
        }

        public static Result<List<UserCar>> UserCarListToFailure(FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            return new Result<List<UserCar>>(false, false, null, userMessage, failureType, exception);
        }

        #endregion

        #region User Documents

        /// <summary>
        /// Builds each Attachment from the Guid alone, with Guid.Empty when the response has none.
        /// Nothing is downloaded here; see UserVisaAndPassportListToSuccess for the variant that
        /// fetches files.
        /// </summary>
        public static Result<List<UserDocument>> UserDocumentListToSuccess(List<Services.Models.User.UserDocument> response)
        {
            if (response == null)
                return new Result<List<UserDocument>>(false, false, null, "Response was empty");

            var items = new List<UserDocument>();
            foreach (var item in response)
                items.Add(new UserDocument()
                {
                    Id = item.Id,
                    Country = item.Country ?? "",
                    CountryCode = item.CountryCode ?? "",
                    Description = item.Description ?? "",
                    Expiry = item.Expiry,
                    IsDefault = item.IsDefault,
                    Number = item.Number ?? "",
                    Type = item.Type ?? "",
                    Attachment = new Attachment()
                    {
                        Guid = item.Attachment ?? Guid.Empty
                    },
                    MultiEntryVisa = item.MultiEntryVisa,
                    DateAdministered = item.DateAdministered
                });

            return new Result<List<UserDocument>>(true, true, items, "");
        }

        /// <summary>
        /// Maps documents the same way as UserDocumentListToSuccess, then downloads the attachment
        /// file for qualifying documents. Each download is awaited in turn inside the loop, so the
        /// total time grows with the number of qualifying documents.
        /// </summary>
        public static async Task<Result<List<UserDocument>>> UserVisaAndPassportListToSuccess(List<Services.Models.User.UserDocument> response, IAttachmentRepository attachmentRepository)
        {
            if (response == null)
                return new Result<List<UserDocument>>(false, false, null, "Response was empty");

            var items = new List<UserDocument>();
            foreach (var item in response)
            {
                // At this point the Attachment holds only the Guid. Its Id and Type are whatever
                // the Attachment constructor leaves, and those values are passed to the download
                // call below.
                var userDocument = new UserDocument()
                {
                    Id = item.Id,
                    Country = item.Country ?? "",
                    CountryCode = item.CountryCode ?? "",
                    Description = item.Description ?? "",
                    Expiry = item.Expiry,
                    IsDefault = item.IsDefault,
                    Number = item.Number ?? "",
                    Type = item.Type ?? "",
                    Attachment = new Attachment()
                    {
                        Guid = item.Attachment ?? Guid.Empty
                    },
                    MultiEntryVisa = item.MultiEntryVisa,
                    DateAdministered = item.DateAdministered
                };

                // Calling ToLower is safe here because Type was already coalesced to "". A
                // document qualifies only if its type matches "visa" or "passport" in any casing
                // and its expiry is on or after the current local time. For example, a "Passport"
                // expiring tomorrow is downloaded. An expired "VISA", or one with no expiry, keeps
                // its Guid-only attachment.
                if ((userDocument.Type.ToLower().Equals("visa") ||
                     userDocument.Type.ToLower().Equals("passport")) &&
                    userDocument.Expiry.HasValue &&
                    userDocument.Expiry.Value >= DateTime.Now)
                {
                    //get attachments
                    var docAttachment = await attachmentRepository.DownloadAndSaveAttachmentLocally(userDocument.Attachment.Guid, userDocument.Attachment.Id, userDocument.Attachment.Type);
                    // A failed download does not fail the list, and the document keeps its
                    // Guid-only attachment. A successful download whose Data is null replaces the
                    // attachment with a blank one, which drops the Guid.
                    if (docAttachment.IsSuccess)
                        userDocument.Attachment = docAttachment.Data ?? new Attachment();
                }

                // Every document is added whether or not it qualified for a download, so the
                // output list is the same length as the response.
                items.Add(userDocument);
            }

            return new Result<List<UserDocument>>(true, true, items, "");
        }

        public static Result<List<UserDocument>> UserDocumentListToFailure(FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            // Used for both document mappers, since they share the Result<List<UserDocument>>
            // type.
            return new Result<List<UserDocument>>(false, false, null, userMessage, failureType, exception);
        }

        #endregion

        #region User Loyalty

        /// <summary>
        /// The attachment Guid comes from AttachmentGuid, not Attachment as in documents, and falls
        /// back to Guid.Empty. No file is downloaded.
        /// </summary>
        public static Result<List<UserLoyalty>> UserLoyaltyListToSuccess(List<Services.Models.User.UserLoyalty> response)
        {
            if (response == null)
                return new Result<List<UserLoyalty>>(false, false, null, "Response was empty");

            var items = new List<UserLoyalty>();
            foreach (var item in response)
                items.Add(new UserLoyalty()
                {
                    Id = item.Id,
                    Number = item.Number ?? "",
                    Type = item.Type ?? "",
                    SectorName = item.SectorName ?? "",
                    VendorId = item.VendorId,
                    SectorTypeId = item.SectorTypeId,
                    VendorCode = item.VendorCode ?? "",
                    VendorName = item.VendorName ?? "",
                    Attachment = new Attachment()
                    {
                        Guid = item.AttachmentGuid ?? Guid.Empty
                    }
                });

            return new Result<List<UserLoyalty>>(true, true, items, "");
        }

        public static Result<List<UserLoyalty>> UserLoyaltyListToFailure(FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            return new Result<List<UserLoyalty>>(false, false, null, userMessage, failureType, exception);
        }

        #endregion

        #region User Address

        /// <summary>
        /// Each address yields one UserAddress carrying a joined display string and a single map
        /// pin.
        /// </summary>
        public static Result<List<UserAddress>> UserAddressListToSuccess(List<Services.Models.User.UserAddress> response)
        {
            if (response == null)
                return new Result<List<UserAddress>>(false, false, null, "Response was empty");

            var items = new List<UserAddress>();
            foreach (var item in response)
            {
                // The parts are joined before trimming, and empty parts are skipped so that no
                // double spaces come from missing lines. For example, "12 Main St", null and "Unit
                // 4" give "12 Main St Unit 4". A part made only of spaces is not empty, so it is
                // kept. Only the outer ends are trimmed later, at FullAddress.
                var fullAddress = new[] { item.Address1 ?? "", item.Address2 ?? "", item.Address3 ?? "" };
                var address = string.Join(" ", fullAddress.Where(s => !string.IsNullOrEmpty(s)));

                // The pin coordinates are formatted with the invariant culture, so the decimal
                // separator is always a dot whatever the device locale. For example, -26.2041
                // stays "-26.2041" and does not become "-26,2041".
                var mapMarkerList = new ObservableCollection<ExtendedMapMarker>
                                    {
                                        new ExtendedMapMarker
                                        {
                                            // The label uses TypeDesc untrimmed, which matches the
                                            // TypeDesc property set further down.
                                            Label=item.TypeDesc ?? "",
                                            Latitude=item.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                            Longitude=item.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                        }
                                    };
                // Unlike the other mappers, this one trims most text fields here. A missing
                // CompanyId becomes -1 rather than 0.
                items.Add(new UserAddress
                {
                    Id = item.Id,
                    CountryCode = item.CountryCode?.Trim() ?? "",
                    IsDefault = item.IsDefault,
                    Type = item.Type?.Trim() ?? "",
                    CompanyId = item.CompanyId ?? -1,
                    Province = item.Province?.Trim() ?? "",
                    ProvinceId = item.ProvinceId,
                    Address1 = item.Address1?.Trim() ?? "",
                    Address2 = item.Address2?.Trim() ?? "",
                    Address3 = item.Address3?.Trim() ?? "",
                    City = item.City?.Trim() ?? "",
                    Latitude = item.Latitude,
                    Longitude = item.Longitude,
                    PostalCode = item.PostalCode?.Trim() ?? "",
                    Suburb = item.Suburb?.Trim() ?? "",
                    TypeDesc = item.TypeDesc ?? "",
                    FullAddress = address.Trim(),
                    Pins = mapMarkerList

                });
            }

            return new Result<List<UserAddress>>(true, true, items, "");
        }

        /// <summary>
        /// Returns an empty failed Result of the same list type as UserAddressListToSuccess.
        /// </summary>
        public static Result<List<UserAddress>> UserAddressListToFailure(FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            return new Result<List<UserAddress>>(false, false, null, userMessage, failureType, exception);
        }

        #endregion

        #region User Signature
        /// <summary>
        /// Maps the signature metadata, then always tries to download the signature image by its
        /// Guid. It passes 0 as the id and AttachmentType.UserSignature as the type.
        /// </summary>
        public static async Task<Result<UserSignature>> UserSignatureDetailToSuccess(Services.Models.User.UserSignatureDetail response, IAttachmentRepository attachmentRepository)
        {
            if (response == null)
                return new Result<UserSignature>(false, false, null, "Response was empty");

            // CreatedDate and UserId are copied as they are. Only the user name gets a ""
            // fallback.
            var userSignature = new UserSignature()
            {
                CreatedDate = response.CreatedDate,
                UserId = response.SignatureUserId,
                UserName = response.SignatureUser ?? ""
            };

            var docAttachment = await attachmentRepository.DownloadAndSaveAttachmentLocally(response.SignatureImageGuid, 0, AttachmentType.UserSignature);
            // If the download fails, Attachment is never assigned and keeps whatever UserSignature
            // starts with. If it succeeds with null Data, a blank Attachment is used.
            if (docAttachment.IsSuccess)
                userSignature.Attachment = docAttachment.Data ?? new Attachment();

            // Success is returned even when the image could not be downloaded, so callers must
            // check the attachment themselves.
            return new Result<UserSignature>(true, true, userSignature, "");
        }

        /// <summary>
        /// Returns a failed Result with no signature, carrying the caller's failure type, optional
        /// exception and message.
        /// </summary>
        public static Result<UserSignature> UserSignatureDetailToFailure(FailureType failureType,
            Exception exception = null,
            string userMessage = "")
        {
            return new Result<UserSignature>(false, false, null, userMessage, failureType, exception);
        }

        #endregion

    }
}
