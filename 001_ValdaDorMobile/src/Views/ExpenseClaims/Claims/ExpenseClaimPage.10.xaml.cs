/*
 * Part of the expense claim page that scrolls the form to whichever control the view model names
 * as its first validation error. A handler on the view model's property changes reads that name,
 * picks the matching named control, awaits an animated scroll to it and then clears the name. The
 * page also holds two data templates for additional date and text field cells.
 */
using System;
using System.Linq.Expressions;
using ValdaDor.Mobile.Models;
using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.Extensions;
using ValdaDor.Mobile.Platform.Models.DataModels.ExpenseClaims;
using ValdaDor.Mobile.Platform.Models.DataModels.Shared;
using ValdaDor.Mobile.Platform.Models.Request.Configuration;
using ValdaDor.Mobile.Platform.Models.Request.Expense;
using ValdaDor.Mobile.Platform.Models.Response.ExpenseClaims;
using ValdaDor.Mobile.Platform.Services;
using ValdaDor.Mobile.Platform.ViewModels.Base.Item;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims;
using ValdaDor.Mobile.Platform.ViewModels.ExpenseClaims.Claims.Items;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ValdaDor.Mobile.Platform.Helpers.Constants.ConfigurationConstants;

namespace ValdaDor.Mobile.Views.ExpenseClaims.Claims
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseClaimPage : ValdaDorPageBase<ExpenseClaimViewModel>
    {
        /// <summary>
        /// The template wraps a factory delegate, so each time it is used it creates a new cell
        /// view instead of sharing one instance.
        /// </summary>
        readonly DataTemplate additionalDateFieldDataTemplate =
            new DataTemplate(() => new ValdaDor.Mobile.Templates.ExpenseClaims.Claims.Cells.AdditionalDateFieldTemplate());

        readonly DataTemplate additionalTextFieldDataTemplate =
            new DataTemplate(() => new ValdaDor.Mobile.Templates.ExpenseClaims.Claims.Cells.AdditionalTextFieldTemplate());

        /// <summary>
        /// This method only subscribes; the scrolling happens later. Each call attaches one more
        /// handler to the current ViewModel, and the handler stays bound to that instance, so a
        /// view model must already be set when it is called.
        /// </summary>
        void GetFirstErrorSelector()
        {
            ViewModel.PropertyChanged += async (sender, e) =>
            {
                // All other property changes are ignored, so the page scrolls only when the view
                // model publishes a new first error name.
                if (e.PropertyName == nameof(ViewModel.FirstErrorName))
                {
                    string propName = ViewModel.FirstErrorName;
                    // Cases are compared against nameof the view model properties, so renaming a
                    // property keeps its case in step. A name with no case, including the empty
                    // string, skips the scroll but still reaches the reset below.
                    switch (propName)
                    {
                        case nameof(ViewModel.ExpenseCategory):
                            await PageScrollView.ScrollToAsync(ExpenseCategory, ScrollToPosition.Start, true);
                            break;
                        case nameof(ViewModel.SpecialInstruction):
                            await PageScrollView.ScrollToAsync(SpecialInstructions, ScrollToPosition.Start, true);
                            break;
                        case nameof(ViewModel.FormOfPayment):
                            await PageScrollView.ScrollToAsync(FormOfPayment, ScrollToPosition.Start, true);
                            break;
                        case nameof(ViewModel.SupplierName):
                            await PageScrollView.ScrollToAsync(SupplierName, ScrollToPosition.Start, true);
                            break;
                        case nameof(ViewModel.Reason):
                            await PageScrollView.ScrollToAsync(Reason, ScrollToPosition.Start, true);
                            break;
                        case nameof(ViewModel.InvoiceNumber):
                            await PageScrollView.ScrollToAsync(InvoiceNumber, ScrollToPosition.Start, true);
                            break;
                        case nameof(ViewModel.Quantity):
                            await PageScrollView.ScrollToAsync(Quantity, ScrollToPosition.Start, true);
                            break;
                        case nameof(ViewModel.Rate):
                            await PageScrollView.ScrollToAsync(Rate, ScrollToPosition.Start, true);
                            break;
                        case nameof(ViewModel.ForeignAmount):
                            // From here on the scroll uses MakeVisible, which moves only as far as
                            // needed to show the control. The cases above use Start, which aligns
                            // the control with the top of the view.
                            await PageScrollView.ScrollToAsync(ForeignAmount, ScrollToPosition.MakeVisible, true);
                            break;
                        case nameof(ViewModel.LocalAmount):
                            await PageScrollView.ScrollToAsync(LocalAmount, ScrollToPosition.MakeVisible, true);
                            break;
                        case nameof(ViewModel.MaxValue):
                            // Two errors map to controls whose names differ from their property:
                            // MaxValue scrolls to MaxValueError, and DuplicateReceiptReason
                            // scrolls to HasDuplicateReceipt.
                            await PageScrollView.ScrollToAsync(MaxValueError, ScrollToPosition.MakeVisible, true);
                            break;
                        case nameof(ViewModel.DuplicateReceiptReason):
                            await PageScrollView.ScrollToAsync(HasDuplicateReceipt, ScrollToPosition.MakeVisible, true);
                            break;
                        case nameof(ViewModel.AdditionalFields):
                            await PageScrollView.ScrollToAsync(AdditionalFields, ScrollToPosition.MakeVisible, true);
                            break;
                        case nameof(ViewModel.Attachments):
                            await PageScrollView.ScrollToAsync(Attachments, ScrollToPosition.MakeVisible, true);
                            break;
                    }
                    // This runs only after the awaited scroll finishes. Clearing the name means
                    // the next error, even one with the same name, is written as a value different
                    // from the one held.
                    ViewModel.FirstErrorName = "";
                }
            };
        }
    }
}
