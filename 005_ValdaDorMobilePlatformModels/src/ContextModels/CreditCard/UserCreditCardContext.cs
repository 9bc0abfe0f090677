/*
 * Holds a payment-card edit form with validatable fields for number, expiry, holder, alias, type
 * and three flags, plus plain card metadata. The constructor assigns a fresh Id, sets GroupId and
 * PaymentCardTypeId to -1, builds the fields and attaches rules. SetCreditCard then loads an
 * existing card, or SetNewCreditCard prepares a blank one. Typing a card number sets Type through
 * the number field's change handler, and Validate covers only number, expiry, holder name and
 * alias.
 */
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.CreditCard;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.CreditCard;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using Prism.Commands;
using System;
using System.Linq;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.CreditCard
{
	public class UserCreditCardContext : BaseModelContext
	{
		#region Properties

		public Guid Id;
		public int GroupId;
		public int PaymentCardTypeId;
		public bool IsExpired;
		public string PostingAccount;
		public ValidatableObject<string> Alias;
		public ValidatableObject<string> FullExpiryDate;
		public ValidatableObject<string> HolderName;
		public ValidatableObject<bool> IsActive;
		public ValidatableObject<bool> IsDefault;
		public ValidatableObject<bool> LinkToCompany;
		public ValidatableObject<string> Number;
		public ValidatableObject<CardType> Type;

		#endregion

		#region Init

		public UserCreditCardContext()
		{
			Id = Guid.NewGuid();
			GroupId = -1;
			IsExpired = false;
			PostingAccount = "";
			Alias = null;
			FullExpiryDate = null;
			HolderName = null;
			IsActive = null;
			IsDefault = null;
			LinkToCompany = null;
			Number = null;
			Type = null;
			PaymentCardTypeId = -1;
			setupProperties();
		}

		/// <summary>
		/// Overwrites the fields from a stored card; the validatable fields must already exist,
		/// which the constructor ensures.
		/// </summary>
		public void SetCreditCard(DataModels.CreditCard.CreditCard card)
		{
			Id = card.Id;
			Type.Value = CardType.TypeList.Where(x => x.Key.Equals(card.Type)).Select(x => x).FirstOrDefault().Value;
			Number.Value = card.GetHyphenatedCardNumber(4);
			// The month is zero-padded to two digits: month 7 and year 2021 give "07/2021", the
			// form the expiry rule's message asks for.
			FullExpiryDate.Value = $"{card.ExpiryMonth:00}/{card.ExpiryYear}";
			HolderName.Value = card.HolderName;
			Alias.Value = card.Alias;
			IsActive.Value = card.IsActive;
			IsDefault.Value = card.IsDefault;
			// Always set to true for a loaded card, whatever the card holds.
			LinkToCompany.Value = true;
			GroupId = card.GroupId;
			PostingAccount = card.PostingAccount;
			IsExpired = card.IsExpired;
			PaymentCardTypeId = card.PaymentCardTypeId;
		}

		/// <summary>
		/// Only the type and the active flag are reset; every other field keeps whatever it held.
		/// </summary>
		public void SetNewCreditCard()
		{
			Type.Value = new CardType("", "");
			IsActive.Value = true;
		}

		public override void AddValidations()
		{
			Number.Validations.Add(new CreditCardRule { ValidationMessage = "Enter a Valid Card Number" });
			FullExpiryDate.Validations.Add(new CreditCardExpiryDateRule { ValidationMessage = "Enter a Valid Expiry. Eg. 07/2021" });
			HolderName.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "Enter card holders name" });
			Alias.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "Enter card alias" });
			IsActive.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "" });
			IsDefault.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "" });
			LinkToCompany.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "" });
		}

		public override bool Validate()
		{
			// Type and the three flags have rules but are checked only through their own commands,
			// not here. The four checks run before being combined, so each field shows its own
			// errors.
			var isValidNumber = ValidateNumberAction();
			var isValidFullExpiryDate = ValidateFullExpiryDateAction();
			var isValidHolderName = ValidateHolderNameAction();
			var isValidAlias = ValidateAliasAction();

			var isValid = isValidNumber && isValidFullExpiryDate && isValidHolderName && isValidAlias;

			return isValid;
		}

		private void setupProperties()
		{
			Type = new ValidatableObject<CardType>
			{
				Placeholder = "Card Type",
				ValidationCommand = new DelegateCommand(() => ValidateTypeAction())
			};

			Number = new ValidatableObject<string>
			{
				Placeholder = "Card Number",
				ValidationCommand = new DelegateCommand(() => ValidateNumberAction()),
				OnValueChangeEvent = property =>
				{
					// A null number skips all matching and falls through to the UNKNOWN type.
					if (Number.Value != null)
					{
						var stringValue = Number.Value;
						// A number containing an asterisk leaves the current Type untouched.
						if (stringValue.Contains("*"))
						{
							return;
						}

						// Hyphens are stripped before matching, so "4111-1111-1111-1111" is tested
						// as "4111111111111111".
						var cleanValue = stringValue.Replace("-", string.Empty);

						// Patterns are tried in a fixed order and the first match picks the
						// TypeList entry, so if two patterns overlap the earlier one wins;
						// reordering these checks changes the chosen type.
						if (CreditCardValidationRegex.AirPlusRegex.IsMatch(cleanValue))
						{
							Type.Value = CardType.TypeList["AP"];
							return;
						}

						if (CreditCardValidationRegex.AmexRegex.IsMatch(cleanValue))
						{
							Type.Value = CardType.TypeList["AX"];
							return;
						}

						if (CreditCardValidationRegex.DinnersRegex.IsMatch(cleanValue))
						{
							Type.Value = CardType.TypeList["DC"];
							return;
						}

						if (CreditCardValidationRegex.MasterCardRegex.IsMatch(cleanValue))
						{
							Type.Value = CardType.TypeList["CA"];
							return;
						}

						if (CreditCardValidationRegex.StanFleetRegex.IsMatch(cleanValue))
						{
							Type.Value = CardType.TypeList["SF"];
							return;
						}

						if (CreditCardValidationRegex.VisaRegex.IsMatch(cleanValue))
						{
							Type.Value = CardType.TypeList["VI"];
							return;
						}
					}

					// Reached when the number is null or no pattern matches.
					Type.Value = CardType.TypeList["UNKNOWN"];
				}
			};

			FullExpiryDate = new ValidatableObject<string>
			{
				Placeholder = "Expiry Date (MM/YYYY)",
				ValidationCommand = new DelegateCommand(() => ValidateFullExpiryDateAction())
			};

			HolderName = new ValidatableObject<string>
			{
				Placeholder = "Card Holder",
				ValidationCommand = new DelegateCommand(() => ValidateHolderNameAction())
			};

			Alias = new ValidatableObject<string>
			{
				Placeholder = "Alias",
				ValidationCommand = new DelegateCommand(() => ValidateAliasAction())
			};

			IsActive = new ValidatableObject<bool>
			{
				Placeholder = "Active",
				ValidationCommand = new DelegateCommand(() => ValidateIsActiveAction())
			};

			IsDefault = new ValidatableObject<bool>
			{
				Placeholder = "Default Card",
				ValidationCommand = new DelegateCommand(() => ValidateIsDefaultAction())
			};

			LinkToCompany = new ValidatableObject<bool>
			{
				Placeholder = "Link to Company",
				ValidationCommand = new DelegateCommand(() => ValidateLinkToCompanyAction())
			};

			// Must run last because the rules attach to the fields built above.
			AddValidations();
		}

		#endregion

		#region Actions

		/// <summary>
		/// Each action checks one field and also backs that field's ValidationCommand.
		/// </summary>
		public bool ValidateTypeAction() => Type.Validate();
		public bool ValidateNumberAction() => Number.Validate();
		public bool ValidateFullExpiryDateAction() => FullExpiryDate.Validate();
		public bool ValidateHolderNameAction() => HolderName.Validate();
		public bool ValidateAliasAction() => Alias.Validate();
		public bool ValidateIsActiveAction() => IsActive.Validate();
		public bool ValidateIsDefaultAction() => IsDefault.Validate();
		public bool ValidateLinkToCompanyAction() => LinkToCompany.Validate();

		#endregion
	}
}
