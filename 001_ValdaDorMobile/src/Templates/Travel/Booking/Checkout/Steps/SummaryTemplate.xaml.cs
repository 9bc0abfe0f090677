/*
 * Connects this summary layout to a CheckoutTravelViewModel through one group of static accessors
 * per property path, such as TripName.Value or ReasonForTravel.Value.Value. Each Get method
 * matches the path with a property pattern. It returns the value paired with true when every
 * object on the path is non-null, or default (null or false, paired with false) when a link is
 * missing. Each Set method writes the leaf only when the same pattern matches, so a missing link
 * turns the write into a no-op instead of an exception. The numbered Handler methods return the
 * objects along each path in order, from the view model itself (Handler0) down to the object that
 * owns the leaf.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps
{
    public partial class SummaryTemplate : StackLayout
    {
        /// <summary>
        /// Instance field of type StackLayout; none of the static accessors below touch it.
        /// </summary>
        private Xamarin.Forms.StackLayout ItinerarySection;

        /// <summary>
        /// The second tuple item tells a missing TripName apart from a real value: with TripName
        /// null the result is (null, false), while an existing TripName with a null Errors list
        /// gives (null, true).
        /// </summary>
        private static System.ValueTuple<System.Collections.Generic.List<string>, bool> GetTripNameErrors(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { TripName: { } v } => (v.Errors, true),
        _ => default, };
        /// <summary>
        /// Replaces the whole Errors list reference on TripName rather than editing its contents;
        /// when TripName is null the list passed in is dropped.
        /// </summary>
        private static void SetTripNameErrors(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, System.Collections.Generic.List<string> s) { if (e is { TripName: { } v }) v.Errors = s; }
        /// <summary>
        /// Handler0 of each group returns the view model itself, the first object on the path.
        /// </summary>
        private static object TripNameErrorsHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        /// <summary>
        /// Handler1 returns the intermediate object that owns the leaf, so the objects on the
        /// TripName path are the view model and then TripName.
        /// </summary>
        private static object TripNameErrorsHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.TripName;
        
        /// <summary>
        /// For a bool leaf, default is (false, false), so a caller must read the second item:
        /// (false, true) means TripName exists and has no errors, while (false, false) means
        /// TripName is null.
        /// </summary>
        private static System.ValueTuple<bool, bool> GetTripNameHasErrors(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { TripName: { } v } => (v.HasErrors, true),
        _ => default, };
        /// <summary>
        /// Overwrites the HasErrors flag directly; nothing here keeps it consistent with the Errors
        /// list set through SetTripNameErrors.
        /// </summary>
        private static void SetTripNameHasErrors(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, bool s) { if (e is { TripName: { } v }) v.HasErrors = s; }
        private static object TripNameHasErrorsHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object TripNameHasErrorsHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.TripName;
        
        /// <summary>
        /// Same pattern as the other TripName getters; Instructions is a string, so a null TripName
        /// yields (null, false).
        /// </summary>
        private static System.ValueTuple<string, bool> GetTripNameInstructions(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { TripName: { } v } => (v.Instructions, true),
        _ => default, };
        private static void SetTripNameInstructions(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, string s) { if (e is { TripName: { } v }) v.Instructions = s; }
        private static object TripNameInstructionsHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object TripNameInstructionsHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.TripName;
        
        /// <summary>
        /// Placeholder follows the same rule: found only when TripName is non-null, whatever the
        /// Placeholder string itself holds.
        /// </summary>
        private static System.ValueTuple<string, bool> GetTripNamePlaceholder(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { TripName: { } v } => (v.Placeholder, true),
        _ => default, };
        private static void SetTripNamePlaceholder(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, string s) { if (e is { TripName: { } v }) v.Placeholder = s; }
        private static object TripNamePlaceholderHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object TripNamePlaceholderHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.TripName;
        
        /// <summary>
        /// Reads the entered trip name. Example: with TripName.Value set to an empty string the
        /// result is ("", true); with TripName null it is (null, false).
        /// </summary>
        private static System.ValueTuple<string, bool> GetTripNameValue(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { TripName: { } v } => (v.Value, true),
        _ => default, };
        /// <summary>
        /// The write goes to TripName.Value; if TripName is null the entered text is not stored
        /// anywhere.
        /// </summary>
        private static void SetTripNameValue(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, string s) { if (e is { TripName: { } v }) v.Value = s; }
        private static object TripNameValueHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object TripNameValueHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.TripName;
        
        /// <summary>
        /// Returns the ICommand instance held by TripName; the command is handed out here and is
        /// not invoked.
        /// </summary>
        private static System.ValueTuple<System.Windows.Input.ICommand, bool> GetTripNameValidationCommand(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { TripName: { } v } => (v.ValidationCommand, true),
        _ => default, };
        /// <summary>
        /// Swapping the command replaces the object held by TripName; with TripName null the new
        /// command is ignored.
        /// </summary>
        private static void SetTripNameValidationCommand(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, System.Windows.Input.ICommand s) { if (e is { TripName: { } v }) v.ValidationCommand = s; }
        private static object TripNameValidationCommandHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object TripNameValidationCommandHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.TripName;
        
        /// <summary>
        /// The ReasonForTravel group repeats the TripName accessors against the ReasonForTravel
        /// object, which is a TravelCommentValidatableObject (see GetReasonForTravel).
        /// </summary>
        private static System.ValueTuple<System.Collections.Generic.List<string>, bool> GetReasonForTravelErrors(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { ReasonForTravel: { } v } => (v.Errors, true),
        _ => default, };
        private static void SetReasonForTravelErrors(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, System.Collections.Generic.List<string> s) { if (e is { ReasonForTravel: { } v }) v.Errors = s; }
        private static object ReasonForTravelErrorsHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object ReasonForTravelErrorsHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.ReasonForTravel;
        
        /// <summary>
        /// As with TripName, (false, false) here means ReasonForTravel is null, not that it has no
        /// errors.
        /// </summary>
        private static System.ValueTuple<bool, bool> GetReasonForTravelHasErrors(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { ReasonForTravel: { } v } => (v.HasErrors, true),
        _ => default, };
        private static void SetReasonForTravelHasErrors(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, bool s) { if (e is { ReasonForTravel: { } v }) v.HasErrors = s; }
        private static object ReasonForTravelHasErrorsHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object ReasonForTravelHasErrorsHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.ReasonForTravel;
        
        /// <summary>
        /// Instructions for the reason field; (null, false) when ReasonForTravel is null.
        /// </summary>
        private static System.ValueTuple<string, bool> GetReasonForTravelInstructions(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { ReasonForTravel: { } v } => (v.Instructions, true),
        _ => default, };
        private static void SetReasonForTravelInstructions(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, string s) { if (e is { ReasonForTravel: { } v }) v.Instructions = s; }
        private static object ReasonForTravelInstructionsHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object ReasonForTravelInstructionsHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.ReasonForTravel;
        
        /// <summary>
        /// Placeholder text for the reason field, found only when ReasonForTravel is non-null.
        /// </summary>
        private static System.ValueTuple<string, bool> GetReasonForTravelPlaceholder(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { ReasonForTravel: { } v } => (v.Placeholder, true),
        _ => default, };
        private static void SetReasonForTravelPlaceholder(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, string s) { if (e is { ReasonForTravel: { } v }) v.Placeholder = s; }
        private static object ReasonForTravelPlaceholderHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object ReasonForTravelPlaceholderHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.ReasonForTravel;
        
        /// <summary>
        /// The path stops at the view model, so the only failing case is a null view model, which
        /// gives (null, false).
        /// </summary>
        private static System.ValueTuple<Prism.Commands.DelegateCommand<ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects.TravelCommentValidatableObject>, bool> GetSelectValueForCommentClickCommand(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { } v => (v.SelectValueForCommentClickCommand, true),
        _ => default, };
        /// <summary>
        /// This path has one level, so Handler0 (the view model) is its only handler, and the
        /// command has no setter.
        /// </summary>
        private static object SelectValueForCommentClickCommandHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        /// <summary>
        /// Returns the whole ReasonForTravel object rather than one of its properties, so the pair
        /// is (null, true) when the view model exists but ReasonForTravel is null.
        /// </summary>
        private static System.ValueTuple<ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects.TravelCommentValidatableObject, bool> GetReasonForTravel(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { } v => (v.ReasonForTravel, true),
        _ => default, };
        /// <summary>
        /// Replaces ReasonForTravel on the view model. Accessors of the deeper ReasonForTravel
        /// paths then read from the new object.
        /// </summary>
        private static void SetReasonForTravel(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, ValdaDor.Mobile.Platform.Models.Validation.ValidationObjects.TravelCommentValidatableObject s) { if (e is { } v) v.ReasonForTravel = s; }
        private static object ReasonForTravelHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        /// <summary>
        /// A three-level path: ReasonForTravel and its Value must both be non-null before
        /// Value.Value is read. Example: ReasonForTravel present but its Value null gives (null,
        /// false).
        /// </summary>
        private static System.ValueTuple<string, bool> GetReasonForTravelCommentValue(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { ReasonForTravel: { Value: { } v } } => (v.Value, true),
        _ => default, };
        /// <summary>
        /// Writes only into an existing inner Value object; with ReasonForTravel or its Value null
        /// the string is discarded.
        /// </summary>
        private static void SetReasonForTravelCommentValue(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, string s) { if (e is { ReasonForTravel: { Value: { } v } }) v.Value = s; }
        /// <summary>
        /// Three handlers follow for the three objects on this path: the view model,
        /// ReasonForTravel and ReasonForTravel.Value.
        /// </summary>
        private static object ReasonForTravelCommentValueHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object ReasonForTravelCommentValueHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.ReasonForTravel;
        private static object ReasonForTravelCommentValueHandler2(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.ReasonForTravel.Value;
        
        /// <summary>
        /// Validation command of the reason field; (null, false) when ReasonForTravel is null.
        /// </summary>
        private static System.ValueTuple<System.Windows.Input.ICommand, bool> GetReasonForTravelValidationCommand(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { ReasonForTravel: { } v } => (v.ValidationCommand, true),
        _ => default, };
        private static void SetReasonForTravelValidationCommand(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, System.Windows.Input.ICommand s) { if (e is { ReasonForTravel: { } v }) v.ValidationCommand = s; }
        private static object ReasonForTravelValidationCommandHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object ReasonForTravelValidationCommandHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.ReasonForTravel;
        
        /// <summary>
        /// Reads IsTestCompany from BookingRules; with BookingRules null the result is (false,
        /// false), not a confirmed false.
        /// </summary>
        private static System.ValueTuple<bool, bool> GetBookingRulesIsTestCompany(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { BookingRules: { } v } => (v.IsTestCompany, true),
        _ => default, };
        /// <summary>
        /// Sets the flag on the current BookingRules object only; a null BookingRules makes this a
        /// no-op.
        /// </summary>
        private static void SetBookingRulesIsTestCompany(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, bool s) { if (e is { BookingRules: { } v }) v.IsTestCompany = s; }
        private static object BookingRulesIsTestCompanyHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object BookingRulesIsTestCompanyHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.BookingRules;
        
        /// <summary>
        /// IsTestBooking is matched with { }, so its Value is read only when IsTestBooking is
        /// non-null; the bool comes back as (Value, true) or (false, false).
        /// </summary>
        private static System.ValueTuple<bool, bool> GetIsTestBookingValue(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { IsTestBooking: { } v } => (v.Value, true),
        _ => default, };
        /// <summary>
        /// Stores the bool into IsTestBooking.Value; if IsTestBooking is null the choice is not
        /// kept.
        /// </summary>
        private static void SetIsTestBookingValue(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, bool s) { if (e is { IsTestBooking: { } v }) v.Value = s; }
        private static object IsTestBookingValueHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object IsTestBookingValueHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.IsTestBooking;
        
        /// <summary>
        /// Validation command of the IsTestBooking object, found only when IsTestBooking is
        /// non-null.
        /// </summary>
        private static System.ValueTuple<System.Windows.Input.ICommand, bool> GetIsTestBookingValidationCommand(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { IsTestBooking: { } v } => (v.ValidationCommand, true),
        _ => default, };
        private static void SetIsTestBookingValidationCommand(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, System.Windows.Input.ICommand s) { if (e is { IsTestBooking: { } v }) v.ValidationCommand = s; }
        private static object IsTestBookingValidationCommandHandler0(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e;
        private static object IsTestBookingValidationCommandHandler1(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e.IsTestBooking;
        
        /// <summary>
        /// Placeholder of IsTestBooking, following the same null rule as the other IsTestBooking
        /// getters.
        /// </summary>
        private static System.ValueTuple<string, bool> GetIsTestBookingPlaceholder(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e) => e switch { 
        { IsTestBooking: { } v } => (v.Placeholder, true),
        _ => default, };
        /// <summary>
        /// Writes the placeholder string only when IsTestBooking is non-null.
        /// </summary>
        private static void SetIsTestBookingPlaceholder(ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking.CheckoutTravelViewModel e, string s) { if (e is { IsTestBooking: { } v }) v.Placeholder = s; }
    }
}
