/*
 * Holds the editable form state for one user document, with each field wrapped in a validatable
 * object that carries its value, label, hint text, rules and a command that re-checks it. The
 * constructor builds every field and its rules once. SetDefaultDocument prepares a new document,
 * and SetUserDocument fills the fields from a saved one; both relabel the fields through
 * setProperties for the chosen document type. Callers then run that type's own Validate method,
 * which checks only the fields the type needs and reports every failing field rather than stopping
 * at the first.
 */
using System;
using System.Linq;
using Prism.Commands;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile
{
    public class UserDocumentContext : BaseModelContext
    {
        public ValidatableObject<Attachment> Attachment;
        public ValidatableObject<MasterCountry> Country;
        public ValidatableObject<DateTime?> DateAdministered;
        public ValidatableObject<string> Description;
        public ValidatableObject<DateTime?> ExpiryDate;

        /// <summary>
        /// Starts at -1 and is replaced only by the saved document's Id in SetUserDocument, so -1
        /// marks a form that was not loaded from a saved document.
        /// </summary>
        public int Id;
        public ValidatableObject<bool> IsDefault;
        public ValidatableObject<bool> IsMultiEntryVisa;
        public ValidatableObject<string> Number;
        /// <summary>
        /// Plain string with no rules; it stays empty until SetDefaultDocument or SetUserDocument
        /// sets it.
        /// </summary>
        public string Type;

        public UserDocumentContext()
        {
            // Every field is nulled before setProperties(null) so that its Number == null check
            // sees an unbuilt form and runs setupDefaultProperties.
            Attachment = null;
            Country = null;
            DateAdministered = null;
            Description = null;
            ExpiryDate = null;
            Id = -1;
            IsDefault = null;
            IsMultiEntryVisa = null;
            Number = null;
            Type = "";
            
            setProperties(null);
        }
        
        /// <summary>
        /// Prepares a new document of the given type: it relabels the fields, records the type and
        /// gives the attachment a null LocalPath, which is the property the attachment rule checks
        /// by name.
        /// </summary>
        public void SetDefaultDocument(DocumentTypeOptions options, string type)
        {
            setProperties(options);
            Type = type;
            Attachment.Value = new Attachment {LocalPath = null};
        }
        
        /// <summary>
        /// Loads a saved document into the fields after relabelling them for its type.
        /// </summary>
        public void SetUserDocument(DocumentTypeOptions options, UserDocument document, 
            System.Collections.Generic.List<MasterCountry> countries, Attachment attachment)
        {
            setProperties(options);
            Id = document.Id;
            Type = document.Type;
            Number.Value = document.Number;
            Description.Value = document.Description;
            // Picks the first country whose Code equals the document's code. When none matches, an
            // empty MasterCountry is used, so Country.Value is never null and the Code rule
            // decides whether it passes.
            Country.Value = countries.Where(x => x.Code.Equals(document.CountryCode)).Select(x => x)
                .FirstOrDefault() ?? new MasterCountry();
            // Without a stored attachment, SetDefaultDocument runs and relabels a second time,
            // sets Type to the same document.Type and gives an attachment with no LocalPath. The
            // remaining fields are assigned after this branch, so it does not disturb them.
            if (attachment != null)
                Attachment.Value = attachment;
            else
                SetDefaultDocument(options, document.Type);
            ExpiryDate.Value = document.Expiry;
            IsDefault.Value = document.IsDefault;
            // A missing MultiEntryVisa is read as false, since the field holds a non-nullable
            // bool.
            IsMultiEntryVisa.Value = document.MultiEntryVisa != null && document.MultiEntryVisa.Value;
            DateAdministered.Value = document.DateAdministered;
        }

        /// <summary>
        /// With null options it builds the fields only while Number is still null, so later null
        /// calls leave existing fields untouched. Otherwise the first matching flag picks the
        /// labels, checked in the order general, visa, passport, driver's licence, vaccination,
        /// Gautrain; if no flag matches, nothing changes. Labels are only overwritten, never reset,
        /// so a label that a type does not set keeps its value from setup or from an earlier call.
        /// </summary>
        private void setProperties(DocumentTypeOptions options)
        {
            if (options == null)
            {
                if (Number == null)
                    setupDefaultProperties();
                return;
            }

            if (options.IsGeneralType)
                setGeneralProfileProperties();
            else if (options.IsVisa)
                setVisaProperties();
            else if (options.IsPassport)
                setPassportProperties();
            else if (options.IsDriversLicense)
                setDriversLicenseProperties();
            else if (options.IsVaccination)
                setVaccinationProperties();
            else if (options.IsGautrain)
                setGautrainProperties();
        }

        /// <summary>
        /// Attaches one rule to each of the eight fields. It is called from setupDefaultProperties
        /// after every field exists, because it would throw on a null field.
        /// </summary>
        public override void AddValidations()
        {
            Number.Validations.Add(new IsNotNullOrEmptyRule {ValidationMessage = "Enter a Document Number"});
            Description.Validations.Add(new IsNotNullOrEmptyRule {ValidationMessage = "Enter a Description"});
            Country.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Select a Country", PropertyToCheckName = "Code"});
            Attachment.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Select an attachment", PropertyToCheckName = "LocalPath"});
            ExpiryDate.Validations.Add(new IsDateTimeRule {ValidationMessage = "Select an Expiry Date"});
            IsDefault.Validations.Add(new IsNotNullOrEmptyRule {ValidationMessage = "Select if document is default"});
            IsMultiEntryVisa.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Select if Visa is multi-entry"});
            DateAdministered.Validations.Add(new IsDateTimeRule
                {ValidationMessage = "Select date Vaccine was administered"});
        }

        /// <summary>
        /// Default check: number, description and country are required. Each step uses &amp;=,
        /// which does not short-circuit, so every field is validated and shows its message even
        /// after an earlier one fails. For example, an empty number and an empty description are
        /// both flagged, and the result is false.
        /// </summary>
        public override bool Validate()
        {
            var isValid = ValidateNumberAction();
            isValid &= ValidateDescriptionAction();
            isValid &= ValidateCountryAction();
            // A null expiry counts as valid, which makes the date optional here, while
            // ValidateVisa requires it.
            isValid &= !ExpiryDate.Value.HasValue ? true : ValidateExpiryDateAction();

            return isValid;
        }

        /// <summary>
        /// Visa checks number, description, country and a required expiry; IsMultiEntryVisa is not
        /// checked here.
        /// </summary>
        public bool ValidateVisa()
        {
            var isValid = ValidateNumberAction();
            isValid &= ValidateDescriptionAction();
            isValid &= ValidateCountryAction();
            isValid &= ValidateExpiryDateAction();
            return isValid;
        }

        /// <summary>
        /// Passport and driver's licence share the same checks (number, country, expiry) and skip
        /// the description.
        /// </summary>
        public bool ValidatePassport()
        {
            var isValid = ValidateNumberAction();
            isValid &= ValidateCountryAction();
            isValid &= ValidateExpiryDateAction();

            return isValid;
        }

        /// <summary>
        /// Vaccination has no number or country check; it needs the administered date, description
        /// and expiry.
        /// </summary>
        public bool ValidateVaccination()
        {
            var isValid = ValidateDateAdministeredAction();
            isValid &= ValidateDescriptionAction();
            isValid &= ValidateExpiryDateAction();

            return isValid;
        }

        public bool ValidateDriversLicense()
        {
            var isValid = ValidateNumberAction();
            isValid &= ValidateCountryAction();
            isValid &= ValidateExpiryDateAction();

            return isValid;
        }

        /// <summary>
        /// A Gautrain card needs only a number.
        /// </summary>
        public bool ValidateGautrainCard()
        {
            var isValid = ValidateNumberAction();

            return isValid;
        }

        /// <summary>
        /// General documents need a number and description but no country, and they accept a
        /// missing expiry as Validate does.
        /// </summary>
        public bool ValidateGeneralDocument()
        {
            var isValid = ValidateNumberAction();
            isValid &= ValidateDescriptionAction();
            isValid &= !ExpiryDate.Value.HasValue ? true : ValidateExpiryDateAction();

            return isValid;
        }

        /// <summary>
        /// Creates every field with its default label and a DelegateCommand that re-runs that
        /// field's own check, then attaches the rules. Attachment gets no command, and none of the
        /// Validate methods in this class check Attachment, IsDefault or IsMultiEntryVisa.
        /// </summary>
        private void setupDefaultProperties()
        {
            Number = new ValidatableObject<string>
            {
                Placeholder = "Document Number",
                ValidationCommand = new DelegateCommand(() => ValidateNumberAction())
            };
            Description = new ValidatableObject<string>
            {
                Placeholder = "Description",
                ValidationCommand = new DelegateCommand(() => ValidateDescriptionAction())
            };
            Country = new ValidatableObject<MasterCountry>
            {
                Placeholder = "Country",
                ValidationCommand = new DelegateCommand(() => ValidateCountryAction()),
                Instructions = "Tap to Update"
            };
            ExpiryDate = new ValidatableObject<DateTime?>
            {
                Placeholder = "Expiry Date",
                ValidationCommand = new DelegateCommand(() => ValidateExpiryDateAction()),
                Instructions = "Tap to Update"
            };
            Attachment = new ValidatableObject<Attachment>
            {
                Placeholder = "Attachment"
            };
            IsDefault = new ValidatableObject<bool>
            {
                Placeholder = "Is Default",
                ValidationCommand = new DelegateCommand(() => ValidateIsDefaultAction())
            };
            DateAdministered = new ValidatableObject<DateTime?>
            {
                Placeholder = "Date Administered",
                ValidationCommand = new DelegateCommand(() => ValidateDateAdministeredAction()),
                Instructions = "Tap to Update"
            };
            IsMultiEntryVisa = new ValidatableObject<bool>
            {
                Placeholder = "Is Multi-Entry?",
                ValidationCommand = new DelegateCommand(() => ValidateIsMultiEntryVisaAction())
            };
            AddValidations();
        }

        private void setVisaProperties()
        {
            Number.Placeholder = "Visa Number";
            Country.Placeholder = "Country Issued";
            Description.Placeholder = "Description";
            ExpiryDate.Placeholder = "Expiry Date";
            IsMultiEntryVisa.Placeholder = "Is Multi-Entry?";
        }

        private void setPassportProperties()
        {
            Country.Placeholder = "Country Issued";
            Number.Placeholder = "Passport Number";
            Description.Placeholder = "Description";
            ExpiryDate.Placeholder = "Expiry Date";
            IsDefault.Placeholder = "Default Passport?";
        }

        private void setDriversLicenseProperties()
        {
            Country.Placeholder = "Country Issued";
            Number.Placeholder = "License Number";
            ExpiryDate.Placeholder = "Expiry Date";
            IsDefault.Placeholder = "Default License?";
        }

        private void setVaccinationProperties()
        {
            // Only vaccination sets Instructions on Description, and no other type clears it.
            Description.Placeholder = "Vaccination Type";
            Description.Instructions = "What is the Vaccination for?";
            DateAdministered.Placeholder = "Date Administered";
            ExpiryDate.Placeholder = "Expiry Date";
        }

        private void setGautrainProperties()
        {
            Number.Placeholder = "Card Number";
        }

        private void setGeneralProfileProperties()
        {
            Number.Placeholder = "File Name";
            Description.Placeholder = "Description";
            ExpiryDate.Placeholder = "Expiry Date";
        }

        #region Properties

        #region Number

        /// <summary>
        /// Each Validate...Action returns the result of that field's own rules, and it is shared by
        /// the field's command and by the type-specific Validate methods.
        /// </summary>
        public bool ValidateNumberAction()
        {
            return Number.Validate();
        }

        #endregion Number

        #region Description

        public bool ValidateDescriptionAction()
        {
            return Description.Validate();
        }

        #endregion Description

        #region Country

        public bool ValidateCountryAction()
        {
            return Country.Validate();
        }

        #endregion Country

        #region ExpiryDate

        public bool ValidateExpiryDateAction()
        {
            return ExpiryDate.Validate();
        }

        #endregion ExpiryDate

        #region IsDefault

        public bool ValidateIsDefaultAction()
        {
            return IsDefault.Validate();
        }

        #endregion IsDefault

        #region DateAdministered

        public bool ValidateDateAdministeredAction()
        {
            return DateAdministered.Validate();
        }

        #endregion DateAdministered

        #region IsMultiEntryVisa

        public bool ValidateIsMultiEntryVisaAction()
        {
            return IsMultiEntryVisa.Validate();
        }

        #endregion IsMultiEntryVisa

        #endregion Properties
    }
}
