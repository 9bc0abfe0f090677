using System.Linq;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Models.Helpers
{
    /// <summary>
    /// Tells whether a dialog is already showing, so a repeated tap does not open a second one.
    /// </summary>
    public static class DialogNavigationHelper
    {
        /// <summary>
        /// True while the page on top of the modal stack is a dialog's host, i.e. its view model is
        /// the dialog's <see cref="IDialogAware"/> view model.
        /// </summary>
        public static bool CheckIfDialogAlreadyOpen()
        {
            var topModal = Application.Current?.MainPage?.Navigation.ModalStack.LastOrDefault();
            return topModal?.BindingContext is IDialogAware;
        }
    }
}
