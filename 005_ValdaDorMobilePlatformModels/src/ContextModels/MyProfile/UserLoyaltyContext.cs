/*
 * Holds the form state for one loyalty membership. The constructor builds the number, loyalty type
 * and attachment fields with their labels, re-check commands and rules. SetLoyalty fills them from
 * a saved membership, while SetNewLoyalty only gives the attachment an empty value for a new
 * entry. Validate checks the loyalty type and number but not the attachment.
 */
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using System.Linq;
using System.Collections.Generic;
using Prism.Commands;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile
{
    public class UserLoyaltyContext : BaseModelContext
    {
        /// <summary>
        /// Stays -1 unless SetLoyalty copies a saved membership's Id.
        /// </summary>
        public int Id;
        public ValidatableObject<string> Number;
        public ValidatableObject<MasterLoyaltyType> LoyaltyType;
        public ValidatableObject<Attachment> Attachment;

        public UserLoyaltyContext()
        {
            Id = -1;
            Number = null;
            LoyaltyType = null;
            Attachment = null;

            setupProperties();
        }

        public void SetLoyalty(UserLoyalty loyalty, List<MasterLoyaltyType> loyaltyTypes, Attachment attachment)
        {
            Id = loyalty.Id;
            Number.Value = loyalty.Number;
            // Picks the first type whose VendorCode matches. With no match, an empty
            // MasterLoyaltyType is used, so the value is never null and the VendorCode rule
            // decides the result; the attachment falls back to an empty Attachment the same way.
            LoyaltyType.Value = loyaltyTypes.Where(x => x.VendorCode.Equals(loyalty.VendorCode)).Select(x => x)
                .FirstOrDefault() ?? new MasterLoyaltyType();
            Attachment.Value = attachment ?? new Attachment();
        }

        /// <summary>
        /// Gives a new entry an empty attachment, so the LocalPath rule has an object to inspect.
        /// </summary>
        public void SetNewLoyalty()
        {
            Attachment.Value = new Attachment();
        }

        public override void AddValidations()
        {
            Number.Validations.Add(new IsNotNullOrEmptyRule {ValidationMessage = "Enter loyalty Membership/Card Number"});

            LoyaltyType.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Please select a Loyalty Type", PropertyToCheckName = "VendorCode"});

            Attachment.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Please select an Attachment", PropertyToCheckName = "LocalPath"});
        }

        /// <summary>
        /// &amp;= runs both checks even if the first fails, so both fields show their messages. The
        /// attachment is checked only through ValidateAttachmentAction or its command.
        /// </summary>
        public override bool Validate()
        {
            var isValid = ValidateLoyaltyTypeAction();
            isValid &= ValidateNumberAction();
            return isValid;
        }

        private void setupProperties()
        {
            Number = new ValidatableObject<string>
            {
                Placeholder = "Membership/Card Number",
                ValidationCommand = new DelegateCommand(() => ValidateNumberAction())
            };
            LoyaltyType = new ValidatableObject<MasterLoyaltyType>
            {
                Placeholder = "Loyalty Type",
                ValidationCommand = new DelegateCommand(() => ValidateLoyaltyTypeAction()),
                Instructions = "Tap to Update"

            };
            Attachment = new ValidatableObject<Attachment>
            {
                Placeholder = "Attachment",
                ValidationCommand = new DelegateCommand(() => ValidateAttachmentAction())
            };

            // Must follow the three assignments above, since it adds a rule to each field.
            AddValidations();
        }

        #region Properties

        #region Number

        public bool ValidateNumberAction()
        {
            return Number.Validate();
        }

        #endregion Number

        #region LoyaltyType

        public bool ValidateLoyaltyTypeAction()
        {
            return LoyaltyType.Validate();
        }

        #endregion LoyaltyType

        #region Attachment

        public bool ValidateAttachmentAction()
        {
            return Attachment.Validate();
        }

        #endregion Attachment

        #endregion Properties
    }
}
