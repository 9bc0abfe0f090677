/*
 * Displays a read-only list of transfer status updates passed in when the dialog opens, and closes
 * straight away if none are supplied. Background taps don't dismiss it.
 */
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Transfer;

namespace ValdaDor.Mobile.Platform.ViewModels.Dialogs.Travel
{
    public class TransferUpdateListViewModel : ValdaDorDialogViewModelBase
    {
        private ObservableCollection<TransferUpdate> _transferUpdates;

        public TransferUpdateListViewModel()
        {
            CloseOnBackgroundTap = false;
            UseBackgroundMask = true;
            // Starts with an empty collection so bindings see a list before the dialog opens.
            _transferUpdates = new ObservableCollection<TransferUpdate>();
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            if (parameters.TryGetValue("TransferUpdates", out ObservableCollection<TransferUpdate> updates))
            {
                Title = "Transfer Status";
                Message = "";
                // The caller's collection instance replaces the initial one, so later changes the
                // caller makes to it show up in the list.
                TransferUpdates = updates;
            }
            else
            {
                CloseDialogAction();
            }
        }

        public override void OnDialogClosed() { }

        public ObservableCollection<TransferUpdate> TransferUpdates
        {
            get => _transferUpdates;
            private set => SetProperty(ref _transferUpdates, value);
        }
    }
}
