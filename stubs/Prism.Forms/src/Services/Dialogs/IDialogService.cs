// Stand-in for Prism (Prism.Forms), written from this app's calls: dialogs registered with
// RegisterDialog, shown with parameters, answering with a result when they close.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Common;

namespace Prism.Services.Dialogs
{
    public interface IDialogService
    {
        /// <summary>Shows the dialog registered under the name; the callback gets the result on close.</summary>
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    public static class DialogServiceExtensions
    {
        public static Task<IDialogResult> ShowDialogAsync(this IDialogService dialogService, string name,
            IDialogParameters parameters = null)
        {
            var completion = new TaskCompletionSource<IDialogResult>();
            dialogService.ShowDialog(name, parameters, result => completion.TrySetResult(result));
            return completion.Task;
        }
    }

    /// <summary>The view model of a dialog.</summary>
    public interface IDialogAware
    {
        /// <summary>Raised by the view model to close its dialog with these parameters.</summary>
        event Action<IDialogParameters> RequestClose;

        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);
    }

    public interface IDialogParameters : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
    }

    public interface IDialogResult
    {
        /// <summary>What the dialog closed with; empty when it closed with none.</summary>
        IDialogParameters Parameters { get; }

        /// <summary>Why the dialog could not be shown, if it could not.</summary>
        Exception Exception { get; }
    }

    internal sealed class DialogResult : IDialogResult
    {
        public DialogResult(IDialogParameters parameters, Exception exception = null)
        {
            Parameters = parameters ?? new DialogParameters();
            Exception = exception;
        }

        public IDialogParameters Parameters { get; }

        public Exception Exception { get; }
    }
}
