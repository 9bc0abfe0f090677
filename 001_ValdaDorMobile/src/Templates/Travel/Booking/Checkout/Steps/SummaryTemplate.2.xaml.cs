/*
 * Supplies the summary layout with shared item templates and property-path bindings. Each template
 * is one static instance reused for every item, while each binding property builds a new Binding
 * on every read, so no Binding object is attached to two targets. Paths resolve against the target
 * element's BindingContext.
 */
using ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Comments;
using ValdaDor.Mobile.Templates.Travel.Booking.Checkout.TravelSearchOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SummaryTemplate : StackLayout
    {
        // Item templates for the selected ticket options and the booking comments.
        private static readonly DataTemplate TicketOptionItemTemplate = new DataTemplate(typeof(CheckoutTicketOptionTemplate));
        /// <summary>
        /// Each DataTemplate creates a new instance of its view type whenever an item is rendered,
        /// so one static template serves all items.
        /// </summary>
        private static readonly DataTemplate ApproverCommentItemTemplate = new DataTemplate(typeof(ApproverCommentTemplate));
        private static readonly DataTemplate CheckboxCommentItemTemplate = new DataTemplate(typeof(CheckboxCommentTemplate));
        private static readonly DataTemplate DropdownCommentItemTemplate = new DataTemplate(typeof(DropdownCommentTemplate));
        private static readonly DataTemplate NumericCommentItemTemplate = new DataTemplate(typeof(NumericCommentTemplate));
        private static readonly DataTemplate TextCommentItemTemplate = new DataTemplate(typeof(TextCommentTemplate));
        private static readonly DataTemplate AttachmentCommentItemTemplate = new DataTemplate(typeof(AttachmentCommentTemplate));

        // Bindings against the checkout view model.
        private static Binding ViewModelBinding => new Binding(".");
        /// <summary>
        /// A dotted path such as "IsTestBooking.HasErrors" reads IsTestBooking first, then its
        /// HasErrors member.
        /// </summary>
        private static Binding IsTestBookingBinding => new Binding("IsTestBooking");
        private static Binding IsTestBookingHasErrorsBinding => new Binding("IsTestBooking.HasErrors");
        private static Binding IsTestBookingErrorsBinding => new Binding("IsTestBooking.Errors");
        private static Binding SearchOptionsBinding => new Binding("SearchOptions");
        private static Binding SearchOptionsValueBinding => new Binding("SearchOptions.Value");
        private static Binding CovidAndVisaTermsBinding => new Binding("CovidAndVisaTerms");
        private static Binding CovidAndVisaTermsValueBinding => new Binding("CovidAndVisaTerms.Value");
        /// <summary>
        /// This path has three steps: CovidAndVisaTerms, then Value, then Checked. If a step along
        /// the way is null, the target gets the fallback value instead of an exception.
        /// </summary>
        private static Binding CovidAndVisaTermsCheckedBinding => new Binding("CovidAndVisaTerms.Value.Checked");
        /// <summary>
        /// The target receives the command object itself rather than a plain value.
        /// </summary>
        private static Binding CovidAndVisaTermsValidationCommandBinding => new Binding("CovidAndVisaTerms.ValidationCommand");
        private static Binding CovidAndVisaTermsPlaceholderBinding => new Binding("CovidAndVisaTerms.Placeholder");
        private static Binding CovidAndVisaTermsHasErrorsBinding => new Binding("CovidAndVisaTerms.HasErrors");
        private static Binding CovidAndVisaTermsErrorsBinding => new Binding("CovidAndVisaTerms.Errors");
    }
}
