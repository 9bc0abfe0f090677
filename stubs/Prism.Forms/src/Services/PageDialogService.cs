// Stand-in for Prism (Prism.Forms), written from this app's calls: alerts and action sheets shown
// through the current page, so that whatever platform runs the app answers them.
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        /// <summary>True when the accept button was pressed.</summary>
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        /// <summary>Shows the buttons' texts and runs the action of the one pressed.</summary>
        Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons);
    }

    internal sealed class PageDialogService : IPageDialogService
    {
        private static Page currentPage => PageUtilities.GetCurrentPage(Application.Current.MainPage) ??
                                           throw new InvalidOperationException("There is no page to show a dialog on.");

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
        {
            return currentPage.DisplayAlert(title, message, cancelButton);
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            return currentPage.DisplayAlert(title, message, acceptButton, cancelButton);
        }

        public async Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons)
        {
            var cancel = buttons.FirstOrDefault(b => b.IsCancel);
            var others = buttons.Where(b => !b.IsCancel).Select(b => b.Text).ToArray();

            // The destruction slot is always null here, and IActionSheetButton has no destroy
            // flag; in Prism, a button made as a destroy button is shown in that slot.
            var pressed = await currentPage.DisplayActionSheet(title, cancel?.Text, null, others);
            buttons.FirstOrDefault(b => b.Text == pressed)?.PressButton();
        }
    }

    public interface IActionSheetButton
    {
        string Text { get; }

        bool IsCancel { get; }

        void PressButton();
    }

    public class ActionSheetButton : IActionSheetButton
    {
        private readonly Action _action;

        private ActionSheetButton(string text, Action action, bool isCancel)
        {
            Text = text;
            _action = action;
            IsCancel = isCancel;
        }

        public string Text { get; }

        public bool IsCancel { get; }

        public void PressButton()
        {
            _action?.Invoke();
        }

        public static IActionSheetButton CreateButton(string text, Action action)
        {
            return new ActionSheetButton(text, action, false);
        }

        public static IActionSheetButton CreateCancelButton(string text, Action action = null)
        {
            return new ActionSheetButton(text, action, true);
        }
    }
}
