/*
 * Holds the editable state of one user address as ValidatableObject fields, each with a
 * placeholder, a validation command and its rules. The constructor builds those wrappers through
 * setupProperties, which then attaches the rules in AddValidations, so every wrapper exists before
 * any value is set or checked. SetAddress loads a stored UserAddress and resolves its type,
 * country and province against the lookup lists it is given. Validate runs the per-field checks
 * and reports whether all passed, while each field's command runs only its own check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile
{
    public class UserAddressContext : BaseModelContext
    {
        public ValidatableObject<string> Address1;
        public ValidatableObject<string> Address2;
        public ValidatableObject<string> City;
        /// <summary>
        /// Copied from the address in SetAddress, where LinkToCompany is also derived from it.
        /// </summary>
        public int? CompanyId;
        public ValidatableObject<MasterCountry> Country;
        /// <summary>
        /// Starts at -1 and takes the stored id in SetAddress; it is a plain field with no
        /// validation.
        /// </summary>
        public int Id;
        public ValidatableObject<bool> IsDefault;
        /// <summary>
        /// Latitude and Longitude start at 0 and are not touched by SetAddress, so they keep
        /// whatever the caller assigns directly.
        /// </summary>
        public double Latitude;
        public ValidatableObject<bool> LinkToCompany;
        public double Longitude;
        public ValidatableObject<string> PostalCode;
        public ValidatableObject<MasterProvince> Province;
        public ValidatableObject<string> Suburb;
        public ValidatableObject<AddressType> Type;
        public ValidatableObject<string> TypeDescription;

        public UserAddressContext()
        {
            // These null assignments are replaced at once by setupProperties, so the wrappers are
            // not null once the constructor returns.
            Address1 = null;
            Address2 = null;
            City = null;
            CompanyId = null;
            Country = null;
            Id = -1;
            IsDefault = null;
            Latitude = 0;
            LinkToCompany = null;
            Longitude = 0;
            PostalCode = null;
            Province = null;
            Suburb = null;
            Type = null;
            TypeDescription = null;

            // Must run after the assignments above: it creates the wrappers and then registers
            // their rules, which would fail on null fields.
            setupProperties();
        }

        /// <summary>
        /// For a Valid Object, Call this Method Rather than the Base Value Assignment.
        /// </summary>
        /// <param name="address"></param>
        public void SetAddress(UserAddress address, List<AddressType> addressTypes, List<MasterCountry> countries,
            List<MasterProvince> provinces)
        {
            // Needs a non-null address and non-null lists, because Where is called on each list
            // directly. Values go into the existing wrappers' Value, so their commands and rules
            // stay attached.
            Id = address.Id;
            IsDefault.Value = address.IsDefault;
            // Picks the list entry whose Value equals the stored type; if none matches, an empty
            // AddressType is used, so Type.Value is not null after this line.
            Type.Value = addressTypes.Where(x => x.Value.Equals(address.Type)).Select(x => x).FirstOrDefault() ?? new AddressType();
            TypeDescription.Value = address.TypeDesc;
            Address1.Value = address.Address1;
            Address2.Value = address.Address2;
            Suburb.Value = address.Suburb;
            PostalCode.Value = address.PostalCode;
            City.Value = address.City;
            // Country is matched by Code and Province by Id, with the same empty-instance
            // fallback, for example when the stored country code is not in the list.
            Country.Value = countries.Where(x => x.Code.Equals(address.CountryCode)).Select(x => x).FirstOrDefault() ?? new MasterCountry();
            Province.Value = provinces.Where(x => x.Id.Equals(address.ProvinceId)).Select(x => x).FirstOrDefault() ?? new MasterProvince();
            CompanyId = address.CompanyId;
            // Linked only for a positive company id: null gives false, 0 gives false, 7 gives
            // true.
            LinkToCompany.Value = address.CompanyId.HasValue && address.CompanyId > 0;
        }

        /// <summary>
        /// Attaches one rule each to Type, Address2, Suburb, PostalCode, City, Country and
        /// Province; Address1, TypeDescription, IsDefault and LinkToCompany get none here. It is
        /// called from setupProperties, so the rules land on freshly created wrappers.
        /// </summary>
        public override void AddValidations()
        {
            // IsPropertySetRule is given the name of the member to inspect on the wrapped value,
            // here the AddressType's Value.
            Type.Validations.Add(new IsPropertySetRule
            {
                ValidationMessage = "Select an Address Type",
                PropertyToCheckName = "Value"
            });

            Address2.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Enter a street address"
            });

            Suburb.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Enter a suburb"
            });

            PostalCode.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Enter a Postal Code"
            });

            City.Validations.Add(new IsNotNullOrEmptyRule
            {
                ValidationMessage = "Enter a City"
            });

            Country.Validations.Add(new IsPropertySetRule
            {
                ValidationMessage = "Select a country",
                PropertyToCheckName = "Code"
            });

            Province.Validations.Add(new IsPropertySetRule
            {
                ValidationMessage = "Select a province",
                PropertyToCheckName = "Province"
            });

        }

        /// <summary>
        /// Each check is stored in its own variable before combining, so every field's Validate
        /// runs even after an earlier one fails; IsDefault and LinkToCompany are not part of this
        /// result.
        /// </summary>
        public override bool Validate()
        {
            var isValid1 = ValidateAddress1Action();
            var isValid2 = ValidateAddress2Action();
            var isValid3 = ValidateTypeDescriptionAction();
            var isValid4 = ValidateAddressTypeAction();
            var isValid5 = ValidateSuburbAction();
            var isValid6 = ValidatePostalCodeAction();
            var isValid7 = ValidateCityAction();
            var isValid8 = ValidateCountryAction();
            var isValid9 = ValidateProvinceAction();

            return isValid1 && isValid2 && isValid3 && isValid4 && isValid5 && isValid6 && isValid7 && isValid8 && isValid9;
        }

        /// <summary>
        /// Builds each wrapper with its placeholder and a Prism DelegateCommand that calls the
        /// matching Validate...Action, so a bound view can trigger one field's check; Type, Country
        /// and Province also carry picker instructions.
        /// </summary>
        private void setupProperties()
        {
            IsDefault = new ValidatableObject<bool>
            {
                Placeholder = "Is Default",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateIsDefaultAction())
            };

            Type = new ValidatableObject<AddressType>
            {
                Placeholder = "Address Type",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateAddressTypeAction()),
                Instructions = "Tap to Update"
            };

            // TypeDescription starts as an empty string rather than null, unlike the other text
            // fields.
            TypeDescription = new ValidatableObject<string>
            {                
                Placeholder = "Description",
                Value = "",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateTypeDescriptionAction())
            };

            Address1 = new ValidatableObject<string>
            {
                Placeholder = "Building/Complex/Floor/Unit",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateAddress1Action())
            };

            Address2 = new ValidatableObject<string>
            {
                Placeholder = "Street Address",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateAddress2Action())
            };

            Suburb = new ValidatableObject<string>
            {
                Placeholder = "Suburb",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateSuburbAction())
            };

            PostalCode = new ValidatableObject<string>
            {
                Placeholder = "Postal Code",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidatePostalCodeAction())
            };

            City = new ValidatableObject<string>
            {
                Placeholder = "City",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateCityAction())
            };

            Country = new ValidatableObject<MasterCountry>
            {
                Placeholder = "Country",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateCountryAction()),
                Instructions = "Tap to Update"
            };

            Province = new ValidatableObject<MasterProvince>
            {
                Placeholder = "Province",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateProvinceAction()),
                Instructions = "Tap to Update"
            };

            LinkToCompany = new ValidatableObject<bool>
            {
                Placeholder = "Link to Company",
                ValidationCommand = new Prism.Commands.DelegateCommand(() => ValidateLinkToCompanyAction())
            };            

            // Rules are added only after all wrappers above exist.
            AddValidations();
        }

        /// <summary>
        /// Each Validate...Action below forwards to its wrapper's Validate and returns the result,
        /// serving both that field's command and the whole-object Validate.
        /// </summary>
        public bool ValidateIsDefaultAction()
        {
            return IsDefault.Validate();
        }


        public bool ValidateAddressTypeAction()
        {
            return Type.Validate();
        }

        public bool ValidateTypeDescriptionAction()
        {
            return TypeDescription.Validate();
        }


        public bool ValidateAddress1Action()
        {
            return Address1.Validate();
        }


        public bool ValidateAddress2Action()
        {
            return Address2.Validate();
        }


        public bool ValidateSuburbAction()
        {
            return Suburb.Validate();
        }


        public bool ValidatePostalCodeAction()
        {
            return PostalCode.Validate();
        }


        public bool ValidateCityAction()
        {
            return City.Validate();
        }


        public bool ValidateCountryAction()
        {
            return Country.Validate();
        }


        public bool ValidateProvinceAction()
        {
            return Province.Validate();
        }


        public bool ValidateLinkToCompanyAction()
        {
            return LinkToCompany.Validate();
        }
    }
}
