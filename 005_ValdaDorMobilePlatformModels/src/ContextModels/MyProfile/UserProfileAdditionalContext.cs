/*
 * Holds a user's extra profile fields (travel preferences, friendly contact hours, emergency and
 * medical details) as validatable values for a form. The constructor creates every
 * ValidatableObject, gives each a command that runs its own validator, and then attaches rules in
 * AddValidations. SetProfile fills the values from a UserProfileAdditional record and turns seat,
 * meal and time codes into entries from the lookup lists it is given. Three section methods each
 * run every validator in their group before combining the results, so every field in a section
 * gets its feedback in one pass.
 */
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Profile;
using ValdaDor.Mobile.Platform.Models.DataModels.Search;
using ValdaDor.Mobile.Platform.Models.PlatformModels.General;
using ValdaDor.Mobile.Platform.Models.PlatformModels.PickerValue;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.MyProfile
{
    public class UserProfileAdditionalContext : BaseModelContext
    {
        public ValidatableObject<string> DoctorsName;

        public ValidatableObject<string> DoctorsNumber;

        public ValidatableObject<string> EmergencyContactEmail;

        // Emergency and medical details
        public ValidatableObject<string> EmergencyContactName;

        public ValidatableObject<string> EmergencyContactNumber;

        public ValidatableObject<bool> FriendlyHoursEmail;

        // Friendly hours view
        public ValidatableObject<Time> FriendlyHoursEnd;

        public ValidatableObject<bool> FriendlyHoursSms;

        /// <summary>
        /// Holds an entry from the times lookup, matched by display text, rather than the raw time
        /// string; SetProfile falls back to a new Time, so it is not null after that call.
        /// </summary>
        public ValidatableObject<Time> FriendlyHoursStart;
        public ValidatableObject<string> GeneralTravelerComments;
        public ValidatableObject<bool> IsTravelVip;
        public ValidatableObject<string> MedicalAidName;
        public ValidatableObject<string> MedicalAidNumber;
        /// <summary>
        /// Holds the meal object taken from the lookup list, not the meal code stored on the
        /// profile.
        /// </summary>
        public ValidatableObject<MasterMeal> TravelMeal;
        public ValidatableObject<Seat> TravelSeating;
        public ValidatableObject<MasterLocation> DepartureAirport;
        /// <summary>
        /// Raw VIP string copied from the profile; IsTravelVip is derived from whether this is
        /// non-empty.
        /// </summary>
        public string TravelVip;
        /// <summary>
        /// Stays at -1 until SetProfile copies the profile's id.
        /// </summary>
        public int UserId;
        public ValidatableObject<string> VipComments;

        public UserProfileAdditionalContext()
        {
            // Each ValidatableObject set to null here is replaced by setupProperties below, so
            // only TravelVip and UserId keep these starting values until SetProfile runs.
            DoctorsName = null;
            DoctorsNumber = null;
            EmergencyContactEmail = null;
            EmergencyContactName = null;
            EmergencyContactNumber = null;
            FriendlyHoursEmail = null;
            FriendlyHoursEnd = null;
            FriendlyHoursSms = null;
            FriendlyHoursStart = null;
            GeneralTravelerComments = null;
            IsTravelVip = null;
            MedicalAidName = null;
            MedicalAidNumber = null;
            TravelMeal = null;
            TravelSeating = null;
            DepartureAirport = null;
            TravelVip = "";
            UserId = -1;
            VipComments = null;

            // Must run before any other member is used: SetProfile and every validator dereference
            // the objects created here and would throw a NullReferenceException on the nulls
            // above.
            setupProperties();
        }

        /// <summary>
        ///     Sets the profile.
        /// </summary>
        /// <param name="profile">Profile.</param>
        /// <param name="seats">Lookup list of Seats available</param>
        /// <param name="meals">Lookup list of meals available</param>
        /// <param name="times">Lookup list of times available</param>
        /// <param name="preferredDepartureAirport"></param>
        public void SetProfile(UserProfileAdditional profile, List<Seat> seats, List<MasterMeal> meals,
            List<Time> times, MasterLocation preferredDepartureAirport)
        {
            // profile and times must be non-null, since both are read on every call; seats and
            // meals are only searched when the profile holds a preference for them.
            UserId = profile.UserId;

            // A preference whose string form is empty becomes a blank Seat; otherwise the first
            // seat whose nullable Value equals it is taken, and FirstOrDefault gives the type's
            // default when no seat matches.
            TravelSeating.Value = profile.TravelSeating.ToString() == ""
                ? new Seat()
                : seats.Where(x => x.Value.HasValue && x.Value.Equals(profile.TravelSeating))
                    .Select(x => x).FirstOrDefault();

            // Same pattern keyed on the meal Code: an empty code gives a blank MasterMeal,
            // otherwise the first meal with an equal Code is chosen.
            TravelMeal.Value = profile.TravelMeal == ""
                ? new MasterMeal()
                : meals.Where(a => a.Code == profile.TravelMeal).Select(a => a).FirstOrDefault();

            // The airport is passed in already resolved by the caller instead of being looked up
            // from a list here.
            DepartureAirport.Value = preferredDepartureAirport;

            EmergencyContactName.Value = profile.EmergencyContactName;
            EmergencyContactNumber.Value = profile.EmergencyContactNumber;
            EmergencyContactEmail.Value = profile.EmergencyContactEmail;
            DoctorsName.Value = profile.DoctorsName;
            DoctorsNumber.Value = profile.DoctorsNumber;
            // Derived flag: a TravelVip of null or "" gives false, and any non-empty string gives
            // true.
            IsTravelVip.Value = !string.IsNullOrEmpty(profile.TravelVip);
            TravelVip = profile.TravelVip;
            VipComments.Value = profile.VipComments;
            GeneralTravelerComments.Value = profile.GeneralTravelerComments;
            // Matched by display text: a stored start of "08:00" selects the Time whose
            // DisplayValue is "08:00", while a null or unmatched value falls back to a new Time.
            FriendlyHoursStart.Value = times.Where(x => x.DisplayValue.Equals(profile.FriendlyHoursStart))
                .Select(x => x)
                .FirstOrDefault() ?? new Time();
            FriendlyHoursEnd.Value = times.Where(x => x.DisplayValue.Equals(profile.FriendlyHoursEnd))
                .Select(x => x)
                .FirstOrDefault() ?? new Time();
            // A null flag on the profile becomes false through GetValueOrDefault.
            FriendlyHoursEmail.Value = profile.FriendlyHoursEmail.GetValueOrDefault();
            FriendlyHoursSms.Value = profile.FriendlyHoursSms.GetValueOrDefault();

            MedicalAidNumber.Value = profile.MedicalAidNumber;
            MedicalAidName.Value = profile.MedicalAidName;
        }

        public override void AddValidations()
        {
            // Runs once from setupProperties after every object exists; calling it again would add
            // duplicate rules to each field.
            TravelSeating.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Select a Seat", PropertyToCheckName = "Value"});
            // The property names given to IsPropertySetRule are plain strings, so the compiler
            // does not tie them to any member of Seat, MasterMeal or Time, and renaming a member
            // needs a matching change here.
            TravelMeal.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Select a Preferred Meal", PropertyToCheckName = "Value"});
            EmergencyContactName.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Enter an Emergency Contact Name"});

            // Both number fields get two rules on the same value, non-empty followed by
            // digits-only, so one value can fail either rule.
            EmergencyContactNumber.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Enter an Emergency Contact Number"});

            EmergencyContactNumber.Validations.Add(new NumericRule {ValidationMessage = "Please only enter digits"});
            EmergencyContactEmail.Validations.Add(new EmailAddressRule
                {ValidationMessage = "Enter a valid Emergency Contact Email Address"});
            DoctorsName.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Enter your Doctor's Name"});

            DoctorsNumber.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Enter your Doctor's Number"});

            DoctorsNumber.Validations.Add(new NumericRule {ValidationMessage = "Please only enter digits"});
            // DepartureAirport, IsTravelVip and the TravelVip string get no rules in this method.
            VipComments.Validations.Add(new IsNotNullOrEmptyRule {ValidationMessage = "Enter VIP Comments"});
            GeneralTravelerComments.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Enter traveler comments"});
            FriendlyHoursStart.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Select a time", PropertyToCheckName = "SelectedTime"});
            FriendlyHoursEnd.Validations.Add(new IsPropertySetRule
                {ValidationMessage = "Select a time", PropertyToCheckName = "SelectedTime"});
            FriendlyHoursSms.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Select to enable SMS hours"});
            FriendlyHoursEmail.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Select to enable Email hours"});
            MedicalAidNumber.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Enter your medical aid number"});
            MedicalAidName.Validations.Add(new IsNotNullOrEmptyRule
                {ValidationMessage = "Enter your medical aid name"});
        }


        /// <summary>
        /// Returns true whatever the field state; field checks are done by
        /// ValidateTravelPreferences, ValidateFriendlyHours and ValidateEmergencyAndMedicalDetails.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        // Travel Preferences Validation


        public bool ValidateTravelPreferences()
        {
            // Each result is stored before the && so that every validator runs; combining the
            // calls directly would short-circuit at the first failure and leave later fields
            // unchecked.
            var isTravelMealValid = validateTravelMealAction();
            var isTravelSeatingValid = validateTravelSeatingAction();
            var isGeneralTravelCommentValid = validateGeneralTravelerCommentsAction();
            var isDepartureAirportValid = validateDepartureAirport();

            // VipComments and IsTravelVip are not part of this section result.
            var isTravelPreferencesValid =
                isTravelMealValid && isTravelSeatingValid && isGeneralTravelCommentValid && isDepartureAirportValid;

            return isTravelPreferencesValid;
        }

        // Friendly Hours Validation
        public bool ValidateFriendlyHours()
        {
            // The times only matter when a channel is enabled: with both SMS and email false the
            // || short-circuits and the start time is not validated at all, giving true; with SMS
            // true and an unset start time, Validate decides the result.
            var isStartTimeValid = !(FriendlyHoursSms.Value || FriendlyHoursEmail.Value) || validateFriendlyHoursStartAction();

            // Same rule for the end time, evaluated separately so that both times are checked when
            // a channel is on.
            var isEndTimeValid = !(FriendlyHoursSms.Value || FriendlyHoursEmail.Value) || validateFriendlyHoursEndAction();

            var isFriendlyHoursValid = isStartTimeValid && isEndTimeValid;

            return isFriendlyHoursValid;
        }

        // Emergency and Medical Details Validation
        public bool ValidateEmergencyAndMedicalDetails()
        {
            // Every validator runs into its own local before combining, for the same full-feedback
            // reason as in ValidateTravelPreferences; the medical aid checks pass when empty.
            var isEmergencyContactNameValid = validateEmergencyContactNameAction();
            var isEmergencyContactNumberValid = validateEmergencyContactNumberAction();
            var isEmergencyContactEmailValid = validateEmergencyContactEmailAction();
            var isDoctorsNameValid = validateDoctorsNameAction();
            var isDoctorsNumberValid = validateDoctorsNumberAction();
            var isMedicalAidNumberValid = validateMedicalAidNumberAction();
            var isMedicalAidNameValid = validateMedicalAidNameAction();

            var isEmergencyAndMedicalDetailsValid = isEmergencyContactNameValid && isEmergencyContactNumberValid &&
                                                    isEmergencyContactEmailValid && isDoctorsNameValid &&
                                                    isDoctorsNumberValid && isMedicalAidNumberValid &&
                                                    isMedicalAidNameValid;

            return isEmergencyAndMedicalDetailsValid;
        }

        private void setupProperties()
        {
            // Each field is paired with a DelegateCommand that runs its private validator and
            // discards the bool result, so the bound view can trigger per-field validation; the
            // fields chosen from a picker also get "Tap to Update" instructions.
            TravelSeating = new ValidatableObject<Seat>
            {
                Placeholder = "Travel Seating", ValidationCommand = new DelegateCommand(
                    () => validateTravelSeatingAction()),
                Instructions = "Tap to Update"
            };

            TravelMeal = new ValidatableObject<MasterMeal>
            {
                Placeholder = "Meal", ValidationCommand = new DelegateCommand(() => validateTravelMealAction()),
                Instructions = "Tap to Update"
            };

            DepartureAirport = new ValidatableObject<MasterLocation>
            {
                Placeholder = "Preferred Departure Airport", ValidationCommand = new DelegateCommand(() => validateDepartureAirport()),
                Instructions = "Tap to Update"
            };

            EmergencyContactName = new ValidatableObject<string>
            {
                Placeholder = "Contact Name",
                ValidationCommand = new DelegateCommand(() => validateEmergencyContactNameAction())
            };

            EmergencyContactNumber = new ValidatableObject<string>
            {
                Placeholder = "Contact Number",
                ValidationCommand = new DelegateCommand(() => validateEmergencyContactNumberAction())
            };

            EmergencyContactEmail = new ValidatableObject<string>
            {
                Placeholder = "Contact Email",
                ValidationCommand = new DelegateCommand(() => validateEmergencyContactEmailAction())
            };

            DoctorsName = new ValidatableObject<string>
            {
                Placeholder = "Doctor's Name",
                ValidationCommand = new DelegateCommand(() => validateDoctorsNameAction())
            };

            DoctorsNumber = new ValidatableObject<string>
            {
                Placeholder = "Doctor's Telephone Number",
                ValidationCommand = new DelegateCommand(() => validateDoctorsNumberAction())
            };

            // IsTravelVip's command validates an object that AddValidations gives no rules.
            IsTravelVip = new ValidatableObject<bool>
            {
                Placeholder = "Is Travel VIP",
                ValidationCommand = new DelegateCommand(() => validateIsTravelVipAction())
            };

            VipComments = new ValidatableObject<string>
            {
                Placeholder = "VIP Comments",
                ValidationCommand = new DelegateCommand(() => validateVipCommentsAction())
            };

            GeneralTravelerComments = new ValidatableObject<string>
            {
                Placeholder = "General Traveler Comments",
                ValidationCommand = new DelegateCommand(() => validateGeneralTravelerCommentsAction())
            };

            FriendlyHoursStart = new ValidatableObject<Time>
            {
                Placeholder = "Start Time", ValidationCommand =
                    new DelegateCommand(() => validateFriendlyHoursStartAction()),
                Instructions = "Tap to Update"
            };

            FriendlyHoursEnd =
                new ValidatableObject<Time>
                {
                    Placeholder = "End Time", ValidationCommand = new DelegateCommand(
                        () => validateFriendlyHoursEndAction()),
                    Instructions = "Tap to Update"
                };

            // The email and SMS checkboxes use different validators; only the SMS one also
            // validates the time fields.
            FriendlyHoursEmail = new ValidatableObject<bool>
            {
                Placeholder = "Email Friendly Hours",
                ValidationCommand = new DelegateCommand(() => validateFriendlyHoursEmailAction())
            };

            FriendlyHoursSms = new ValidatableObject<bool>
            {
                Placeholder = "SMS Friendly Hours",
                ValidationCommand = new DelegateCommand(() => validateFriendlyHoursSmsAction())
            };

            MedicalAidNumber = new ValidatableObject<string> {Placeholder = "Medical Aid Number", ValidationCommand = new DelegateCommand(() =>validateMedicalAidNumberAction())  };
            MedicalAidName = new ValidatableObject<string> { Placeholder = "Medical Aid Name", ValidationCommand = new DelegateCommand(() => validateMedicalAidNameAction()) };

            // Kept at the end because AddValidations calls Validations.Add on the objects created
            // above.
            AddValidations();
        }

        #region "Friendly Hours Validation"

        private bool validateFriendlyHoursSmsAction()
        {
            // Validate start and end times so that the user gets full validation feedback
            validateFriendlyHoursStartAction();
            // Both time results are ignored here; only the checkbox result is returned.
            validateFriendlyHoursEndAction();

            // Now validate the actual checkbox control
            return FriendlyHoursSms.Validate();
        }

        /// <summary>
        /// Unlike the SMS action, this checks only the email checkbox and does not revalidate the
        /// start and end times.
        /// </summary>
        private bool validateFriendlyHoursEmailAction()
        {
            return FriendlyHoursEmail.Validate();
        }

        private bool validateFriendlyHoursEndAction()
        {
            return FriendlyHoursEnd.Validate();
        }

        private bool validateFriendlyHoursStartAction()
        {
            return FriendlyHoursStart.Validate();
        }

        #endregion

        #region "Travel Preferences Validation"

        private bool validateGeneralTravelerCommentsAction()
        {
            // Makes the comment optional: null or empty text passes without calling Validate, and
            // only non-empty text is run through its rules.
            return string.IsNullOrEmpty(GeneralTravelerComments.Value) || GeneralTravelerComments.Validate();
        }

        private bool validateVipCommentsAction()
        {
            // Reached only through VipComments' own command; no section method calls it.
            return VipComments.Validate();
        }

        private bool validateIsTravelVipAction()
        {
            return IsTravelVip.Validate();
        }

        #endregion

        #region "Emergency and Medical Details Validation"

        private bool validateDoctorsNumberAction()
        {
            // Runs both DoctorsNumber rules, non-empty and digits-only, in the order they were
            // added.
            return DoctorsNumber.Validate();
        }

        private bool validateDoctorsNameAction()
        {
            return DoctorsName.Validate();
        }

        private bool validateEmergencyContactEmailAction()
        {
            // The only email-format check in the class; an empty email is passed to
            // EmailAddressRule rather than skipped.
            return EmergencyContactEmail.Validate();
        }

        private bool validateEmergencyContactNumberAction()
        {
            return EmergencyContactNumber.Validate();
        }

        private bool validateEmergencyContactNameAction()
        {
            return EmergencyContactName.Validate();
        }

        private bool validateTravelMealAction()
        {
            return TravelMeal.Validate();
        }

        private bool validateDepartureAirport()
        {
            // Called from ValidateTravelPreferences and from the airport's command, though
            // AddValidations adds no rule to this field.
            return DepartureAirport.Validate();
        }

        private bool validateTravelSeatingAction()
        {
            // The seat set by SetProfile may be a blank Seat or the default from FirstOrDefault,
            // and the IsPropertySetRule on "Value" checks it.
            return TravelSeating.Validate();
        }

        private bool validateMedicalAidNumberAction()
        {
            // Same optional pattern as the traveller comments: an empty medical aid number is
            // valid, and a non-empty one must pass its rules.
            return string.IsNullOrEmpty(MedicalAidNumber.Value) || MedicalAidNumber.Validate();
        }

        private bool validateMedicalAidNameAction()
        {
            // Optional like the number: an empty name passes, so
            // ValidateEmergencyAndMedicalDetails can succeed with no medical aid given.
            return string.IsNullOrEmpty(MedicalAidName.Value) || MedicalAidName.Validate();
        }

        #endregion
    }
}
