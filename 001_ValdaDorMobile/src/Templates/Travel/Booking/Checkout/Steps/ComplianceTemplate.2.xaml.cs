/*
 * A StackLayout whose whole visual content comes from its paired XAML, compiled at build time
 * because of the XamlCompilation attribute, with no behaviour added in code.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Ioc;
using Prism.AppModel;
using Prism.Common;
using Prism.Events;
using Prism.Commands;
using Prism.Navigation;

using ValdaDor.Mobile.Services;
using ValdaDor.Mobile.Abstractions;

using ValdaDor.Mobile.Platform.ViewModels;
using ValdaDor.Mobile.Platform.Messages;
using ValdaDor.Mobile.Platform.Messages.Interfaces;
using ValdaDor.Mobile.Platform.Services.Validation;
using ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Comments;
using ValdaDor.Mobile.Platform.Models.CollectionTemplateSelectors;
using ValdaDor.Mobile.Templates.Travel.Booking.Checkout.CollectionTemplates;
using ValdaDor.Mobile.Platform.Models.DataModels.Approvals.Flow;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Collections;
using ValdaDor.Mobile.Platform.ViewModels.Travel.Booking.NewBooking;

namespace ValdaDor.Mobile.Templates.Travel.Booking.Checkout.Steps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComplianceTemplate : StackLayout
    {
        /// <summary>
        /// The public parameterless constructor lets this view be created directly from another
        /// page's XAML markup.
        /// </summary>
        public ComplianceTemplate()
        {
            // Builds the child elements declared in the XAML; any named elements stay null until
            // this call has run.
            InitializeComponent();
        }
    }
}
