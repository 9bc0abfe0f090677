/*
 * Keeps the form state of a travel checkout, each field wrapped in a ValidatableObject whose
 * ValidationCommand reruns its matching Validate...Action method so a view can check one field at
 * a time. The constructor builds the wrappers and their rules, SetCheckoutContext loads the trip
 * data, and SetTicketOptionProperties adds acceptance checkboxes to air tickets.
 * CreateCommentField and CreateFlowType build the dynamic comment and approver fields, and comment
 * fields add or remove their dependent fields as their value changes. Validate runs every check;
 * the other Validate methods check subsets of the same fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using Prism.Navigation;
using ValdaDor.Mobile.Platform.Abstractions.Validation;
using ValdaDor.Mobile.Platform.Models.ContextModels.Base;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;
using ValdaDor.Mobile.Platform.Models.DataModels.Comments;
using ValdaDor.Mobile.Platform.Models.DataModels.Payment;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Session;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Shared;
using ValdaDor.Mobile.Platform.Models.Enums;
using ValdaDor.Mobile.Platform.Models.Helpers;
using ValdaDor.Mobile.Platform.Models.Validation;
using ValdaDor.Mobile.Platform.Models.Validation.Rules;
using ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Travel.Booking.Booking
{
	public class CheckoutTravelContext : BaseModelContext
	{
		public TravelSession TravelSession;
		public ValidatableObject<ObservableCollection<Traveller>> Travellers;
		public ValidatableObject<ObservableCollection<ITravelSearchOption>> SearchOptions;
		public ValidatableObject<string> TripName;
		public ValidatableObject<bool> IsTestBooking;
		public ValidatableObject<BusinessUnit> BusinessUnit;
		public ValidatableObject<ObservableCollection<CostCenterAllocation>> CostCenters;
		public ValidatableObject<SettlementCard> SettlementCard;
		/// <summary>
		/// The three fixed comment fields are never created here and stay null until a caller
		/// assigns them; ValidateCommentAction counts a null field as valid.
		/// </summary>
		public TravelCommentValidatableObject ReasonForTravel;
		public TravelCommentValidatableObject CovidAndVisaTerms;
        public TravelCommentValidatableObject NotesToApprover;
        
		/// <summary>
		/// Dynamic comment fields made by CreateCommentField; each field's value-change handler
		/// removes and adds its dependent fields in this collection.
		/// </summary>
		public ObservableCollection<TravelCommentValidatableObject> AdditionalComments;

		/// <summary>
		/// May hold null entries, since CreateFlowType returns null for inactive flows;
		/// ValidateRequiredApprovalFlowsAction skips them.
		/// </summary>
		public ObservableCollection<ApprovalFlowTypeValidatableObject> ApprovalComments;

		/// <summary>
		/// The wrapper fields are nulled and then rebuilt by setupProperties, which must run before
		/// SetCheckoutContext or any Validate...Action call because those dereference the wrappers.
		/// </summary>
		public CheckoutTravelContext()
		{
			TravelSession = new TravelSession();
			Travellers = null;
			SearchOptions = null;
			TripName = null;
			IsTestBooking = null;
			BusinessUnit = null;
			CostCenters = null;
			SettlementCard = null;
            ReasonForTravel = null;
            CovidAndVisaTerms = null;
            NotesToApprover = null;
            AdditionalComments = new ObservableCollection<TravelCommentValidatableObject>();
			ApprovalComments = new ObservableCollection<ApprovalFlowTypeValidatableObject>();
			setupProperties();
		}

		/// <summary>
		/// Each list is copied into a new ObservableCollection, so passing a null list throws
		/// ArgumentNullException, and search options are ordered by ascending DepartureDate.
		/// TripName, IsTestBooking and SettlementCard are left as they are, and the per-ticket
		/// acceptance fields are rebuilt at the end.
		/// </summary>
		public void SetCheckoutContext(List<Traveller> travellers, List<ITravelSearchOption> currentTicketSearchOptions, BusinessUnit currentBusinessUnit, List<CostCenterAllocation> currentCostCenters, TravelSession travelSession)
		{
			Travellers.Value = new ObservableCollection<Traveller>(travellers);
			SearchOptions.Value = new ObservableCollection<ITravelSearchOption>(currentTicketSearchOptions.OrderBy(x => x.DepartureDate));

			BusinessUnit.Value = currentBusinessUnit;
			CostCenters.Value = new ObservableCollection<CostCenterAllocation>(currentCostCenters);
			TravelSession = travelSession;
			SetTicketOptionProperties();
		}

		public void SetTicketOptionProperties()
		{
			// The list is null until a caller sets it, and then there is nothing to prepare.
			if (SearchOptions.Value == null)
				return;

			foreach (var ticket in SearchOptions.Value)
			{
				// Only air options get acceptance fields, and only once a ticket is selected;
				// other options and unselected air options keep whatever they had.
				if (ticket is IAirSearchOption searchOption)
				{
					if (searchOption.SelectedTicket == null)
						continue;

					// A fare without checked baggage gets a fresh checkbox that must be ticked; a
					// fare with baggage has the field cleared to null, which
					// ValidationSearchOptionsAction treats as valid.
					searchOption.HasBaggage = searchOption.SelectedTicket.CheckTicketOptionBaggage();
					if (!searchOption.HasBaggage)
					{
						searchOption.BaggageAccepted = new ValidatableObject<bool>
						{
							Placeholder = "You have selected a fare that does not include any checked baggage. Please confirm this is correct",
							ValidationCommand = new DelegateCommand(() => ValidateCheckedBaggageAction(searchOption))
						};
						searchOption.BaggageAccepted.Validations.Add(new IsCheckedRule { ValidationMessage = "Accept the required terms" });
					}
					else
					{ searchOption.BaggageAccepted = null; }

					// The penalty acceptance is rebuilt on every call with its label taken from
					// the selected ticket, so rerunning this method discards any earlier tick.
					searchOption.PenaltyAndChangeAccepted = new ValidatableObject<bool>
					{
						Placeholder = searchOption.SelectedTicket.GetPenaltyAndChange(),
						ValidationCommand = new DelegateCommand(() => ValidatePenaltyAndChangeAcceptedAction(searchOption))
					};
					searchOption.PenaltyAndChangeAccepted.Validations.Add(new IsCheckedRule { ValidationMessage = "Accept the required terms" });
				}
			}
		}

        /// <summary>
        /// Builds one comment input from a rule and tags it with groupLink so fields of the same
        /// group can be found again; required rules get an asterisk after the name.
        /// </summary>
        public TravelCommentValidatableObject CreateCommentField(CommentRule field, Guid groupLink)
        {
			string mandatory = field.IsRequired ? " *" : "";
            TravelCommentValidatableObject textField = new TravelCommentValidatableObject
            {
                Placeholder = field.Name + mandatory,
                Instructions = "Tap to Update",
                Rules = field,
                ParentLink = groupLink,
				
				OnValueChangeEvent = property =>
				{
					TravelCommentValidatableObject prop = (TravelCommentValidatableObject)property;

					// Rules without child comments never touch AdditionalComments.
					if (prop.Rules.AdditionalComments.Count == 0)
						return;

					// Children whose ShowIfParentCode equals the new value's Code (null when the
					// value is null) are shown. Every field of the same group at a deeper Level is
					// removed first, then matching children are added through this same method so
					// they carry the handler too. Example: a level-1 field changing removes all
					// level-2 and deeper fields of its group, then adds the level-2 rules matching
					// its new code.
					var commentRuleList = prop.Rules.AdditionalComments.Where(x => x.ShowIfParentCode == prop.Value?.Code).ToList();
					if (commentRuleList.Count == 0)
					{
						var removeCommentList = AdditionalComments.Where(x => x.ParentLink == prop.ParentLink && x.Rules.Level >= (prop.Rules.Level + 1)).ToList();
						foreach(var removeComment in removeCommentList)
						{
							AdditionalComments.Remove(removeComment);
						}
					}
					else
					{
						var removeCommentList = AdditionalComments.Where(x => x.ParentLink == prop.ParentLink && x.Rules.Level >= (prop.Rules.Level + 1)).ToList();
						foreach (var removeComment in removeCommentList)
						{
							AdditionalComments.Remove(removeComment);
						}

						foreach (var newCommentRule in commentRuleList)
						{
							AdditionalComments.Add(CreateCommentField(newCommentRule, prop.ParentLink));
						}
					}
				}
			};

			// The input type picks the rule: dropdowns must have CodeId set, approvers and free
			// text a Value, checkboxes Checked. Checkbox and free-text fields start with an empty
			// Comment of the rule's Type, while dropdown and approver fields get no initial Value.
			if (field.InputType == InputFieldType.Dropdown)
			{
				if(string.IsNullOrEmpty(field.Description))
					textField.Instructions = "Tap to Update";

				textField.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select a value", PropertyToCheckName = "CodeId" });
			}
			else if (field.InputType == InputFieldType.Approver)
			{
				textField.Validations.Add(new IsPropertySetRule {ValidationMessage = "Select an Approver", PropertyToCheckName = "Value" });
			}
			else if (field.InputType == InputFieldType.Checkbox)
			{
				textField.Instructions = "Accept Terms";
				textField.Validations.Add(new IsPropertySetRule {ValidationMessage = "Accept the required terms", PropertyToCheckName = "Checked" });
				textField.Value = new Comment {Type = field.Type};
			}
			else
			{
				textField.Instructions = field.Description;
                textField.Validations.Add(new IsPropertySetRule { ValidationMessage = "Enter a value", PropertyToCheckName = "Value" });
                textField.Value = new Comment { Type = field.Type };
            }
			// Set after the branches so every input type, including the fallback, can revalidate
			// itself from the view.
			textField.ValidationCommand = new DelegateCommand(() => ValidateCommentAction(textField));

            return textField;
        }

		/// <summary>
		/// Returns null for an inactive flow, so callers must check before adding. Optional flows
		/// get no rule and no ValidationCommand; only mandatory ones must have SelectedUser set.
		/// </summary>
		public ApprovalFlowTypeValidatableObject CreateFlowType(ApprovalFlow field)
		{
			if (!field.IsActive)
				return null;


			string mandatory = field.IsMandatory ? " *" : "";
			ApprovalFlowTypeValidatableObject flowField = new ApprovalFlowTypeValidatableObject
			{
				Placeholder = field.Name + mandatory,
				Value = field,
				Instructions = "Tap to select an Approver"
			};

			if (!field.IsMandatory)
				return flowField;

			flowField.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select an Approver", PropertyToCheckName = "SelectedUser" });
			flowField.ValidationCommand = new DelegateCommand(() => ValidateApprovalFlowAction(flowField));

			return flowField;
		}

		/// <summary>
		/// Every validator runs, none short-circuits, so each field shows its own error message at
		/// once. The local names are shifted against the calls they hold, and all results,
		/// including the traveller check, are ANDed.
		/// </summary>
		public override bool Validate()
		{
            var travellersValid = ValidationSearchOptionsAction();
            var searchOptionsValid = ValidationTripNameAction();
			var tripNameValid = ValidateTestBookingAction();
			var travellerListValid = ValidationTravellersAction();
			var isTestBookingValid = ValidateBusinessUnitAction();
			var businessUnitValid = ValidateCostCentersAction();
            var costCentersValid = ValidateCommentAction(ReasonForTravel);
            var reasonForTravelValid = ValidateCommentAction(NotesToApprover);
            var notesToApproverValid = ValidateCommentAction(CovidAndVisaTerms);
            var covidAndVisaTermsValid = ValidateSettlementCardAction();
			var commentsValid = ValidateRequiredApprovalFlowsAction();
			
			var settlementCardValid = ValidateCommentsAction();

			// The checks combined here are those of ValidateSummary, ValidateCompliance and
			// ValidatePayment together, plus the travellers list.
			var valid = travellersValid
						&& searchOptionsValid
						&& tripNameValid
						&& isTestBookingValid
						&& businessUnitValid
						&& costCentersValid
                        && reasonForTravelValid
						&& notesToApproverValid
						&& covidAndVisaTermsValid
						&& settlementCardValid
						&& commentsValid
						&& travellerListValid;

			
			return valid;
		}

		public bool ValidateSummary()
		{
            // Runs the itinerary, trip name and test-booking checks and the reason-for-travel and
            // COVID and visa comment checks, all before combining so each field shows its message.
            var travellersValid = ValidationSearchOptionsAction();
            var searchOptionsValid = ValidationTripNameAction();
            var tripNameValid = ValidateTestBookingAction();
            var isTestBookingValid = ValidateCommentAction(ReasonForTravel);
			var businessUnitValid = ValidateCommentAction(CovidAndVisaTerms);

			var valid = travellersValid
						&& searchOptionsValid
						&& tripNameValid
						&& isTestBookingValid
                        && businessUnitValid;

			return valid;
		}
        
		public bool ValidateCompliance()
		{
			// Covers business unit, cost centers, the notes-to-approver comment, shown approval
			// flows and the dynamic comments, each run before the AND.
			var businessUnitValid = ValidateBusinessUnitAction();
            var costCentersValid = ValidateCostCentersAction();
            var reasonForTravelValid = ValidateCommentAction(NotesToApprover);
            var notesToApproverValid = ValidateRequiredApprovalFlowsAction();
			var covidAndVisaTermsValid = ValidateCommentsAction();

			var valid = businessUnitValid
						&& costCentersValid
						&& reasonForTravelValid
						&& notesToApproverValid
						&& covidAndVisaTermsValid;

			return valid;
		}

		public bool ValidatePayment()
		{
			var settlementCardValid = ValidateSettlementCardAction();

			var valid = settlementCardValid; 

			return valid;
		}

		/// <summary>
		/// Gives every wrapper a label and a ValidationCommand bound to its own check;
		/// AddValidations must come last because it adds rules to these objects.
		/// </summary>
		private void setupProperties()
		{
			Travellers = new ValidatableObject<ObservableCollection<Traveller>>
			{
				Placeholder = "Travellers",
				ValidationCommand = new DelegateCommand(()=>ValidationTravellersAction())
			};

			SearchOptions = new ValidatableObject<ObservableCollection<ITravelSearchOption>>
			{
				Placeholder = "Itinerary",
				ValidationCommand = new DelegateCommand(() => ValidationSearchOptionsAction())
			};
			
			TripName = new ValidatableObject<string>
			{
				Placeholder = "Trip Name",
				ValidationCommand = new DelegateCommand(() => ValidationTripNameAction())
			};

			IsTestBooking = new ValidatableObject<bool>
			{
				Placeholder = "Test Booking?",
				ValidationCommand = new DelegateCommand(() => ValidateTestBookingAction())
			};

			BusinessUnit = new ValidatableObject<BusinessUnit>
			{
				Placeholder = "Business Unit",
				ValidationCommand = new DelegateCommand(() => ValidateBusinessUnitAction()),
				Instructions = "Tap to update"
			};

			CostCenters = new ValidatableObject<ObservableCollection<CostCenterAllocation>>
			{
				Placeholder = "Cost Centers",
				ValidationCommand = new DelegateCommand(() => ValidateCostCentersAction())
			};

			SettlementCard = new ValidatableObject<SettlementCard>
				{
					Placeholder = "Settlement Card",
					ValidationCommand = new DelegateCommand(() => ValidateSettlementCardAction())
				};

			AddValidations();
		}

		/// <summary>
		/// Each call appends another set of rules to the same wrappers. IsTestBooking and the
		/// comment fields get no rule here.
		/// </summary>
		public override void AddValidations()
		{
			Travellers.Validations.Add(new ListHasItemsRule { ValidationMessage = "At least one Traveller is required" });
			SearchOptions.Validations.Add(new ListHasItemsRule { ValidationMessage = "Please add at least one sector" });
			TripName.Validations.Add(new IsNotNullOrEmptyRule { ValidationMessage = "Enter a Trip Name" });

			BusinessUnit.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select a Business Unit", PropertyToCheckName = "Id" });
			CostCenters.Validations.Add(new ListHasItemsRule { ValidationMessage = "Select at least 1 Cost Center" });
			SettlementCard.Validations.Add(new IsPropertySetRule { ValidationMessage = "Select a Settlement Card", PropertyToCheckName = "Guid" });
		}
        
		public bool ValidationTravellersAction()
		{
			return Travellers.Validate();
		}

		public bool ValidationSearchOptionsAction()
		{
			// If the list rule fails, the per-sector checks are skipped and only the list message
			// shows.
			var valid = SearchOptions.Validate();
			
			if (!valid)
				return valid;


			var valid2 = true;

			if (SearchOptions.Value == null)
			{
				return false;
			}

			// Every sector is checked without stopping early so each shows its own errors; missing
			// MissedSavings, PolicyBreach or acceptance objects count as valid, and baggage
			// acceptance counts only when the fare has no baggage. Example: with two sectors where
			// only the second lacks penalty acceptance, both are validated and the result is
			// false.
			foreach (var item in SearchOptions.Value)
			{
				var valid3 = item?.MissedSavings?.Validate() ?? true;
				var valid4 = item?.PolicyBreach?.Validate() ?? true;
				var valid5 = true;
				var valid6 = true;

				if (item is IAirSearchOption searchOption)
				{
					if (!searchOption.HasBaggage)
					{
						valid5 = searchOption.BaggageAccepted?.Validate() ?? true;

					}

					valid6 = searchOption.PenaltyAndChangeAccepted?.Validate() ?? true;
				}
				
				if (!valid3 || valid4 == false || valid5 == false || !valid6)
				{ valid2 = false;}
			}

			return valid2;
		}

		public bool ValidationTripNameAction()
		{
			return TripName.Validate();
		}

		public bool ValidateTestBookingAction()
		{
			return IsTestBooking.Validate();
		}

		public bool ValidateCheckedBaggageAction(IAirSearchOption airSearchOption)
		{
			// Stricter than the penalty check: a null option, a fare with baggage or a missing
			// acceptance field all give false.
			return airSearchOption != null && !airSearchOption.HasBaggage
					&& airSearchOption.BaggageAccepted != null && airSearchOption.BaggageAccepted.Validate();
		}

		public bool ValidatePenaltyAndChangeAcceptedAction(IAirSearchOption airSearchOption)
		{
			// A missing acceptance field counts as valid.
			return airSearchOption.PenaltyAndChangeAccepted?.Validate() ?? true;
		}

		public bool ValidateBusinessUnitAction()
		{
			return BusinessUnit.Validate();
		}

		public bool ValidateCostCentersAction()
		{
			return CostCenters.Validate();
		}
		
		public bool ValidateSettlementCardAction()
		{
			return SettlementCard.Validate();
		}
        
		public bool ValidateCommentAction(TravelCommentValidatableObject field)
		{
			// A null comment field counts as valid, so unassigned fixed comment fields never block
			// checkout.
			return field?.Validate() ?? true;
		}

		public bool ValidateApprovalFlowAction(ApprovalFlowTypeValidatableObject field)
		{
			return field.Validate();
		}

		public bool ValidateRequiredApprovalFlowsAction()
		{
			var valid = true;

			foreach (var field in ApprovalComments)
			{
				// Flows that are null, have no value or are not showing are skipped; optional ones
				// pass without running their rules, and the loop never stops early so every
				// mandatory flow shows its message.
				if (field?.Value?.IsShowing != true)
					continue;

				var fieldDeemed = !field.Value.IsMandatory || field.Validate();
				if (!fieldDeemed)
					valid = false;
			}
			
			return valid;
		}

		public bool ValidateCommentsAction()
		{
			var valid = true;

			foreach (var field in AdditionalComments)
			{
				// Unlike approval flows, a null entry here counts as invalid; optional fields pass
				// without running their rules.
				var fieldDeemed = field != null
								  && (!field.Rules.IsRequired || field.Validate());

				if (!fieldDeemed)
					valid = false;
			}

			return valid;
		}
	}
}
