/*
 * Offers cheaper alternatives to a flight. Opening takes an IAirSearchOption, which the page binds
 * through CurrentSearchOption. Choosing a MissedSaving closes the dialog and returns that entry
 * under the SelectedMissedSaving key.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using ValdaDor.Mobile.Platform.Base.ViewModel;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.Interfaces;
using ValdaDor.Mobile.Platform.Models.DataModels.Travel.MissedSavings;

namespace ValdaDor.Mobile.Platform.ViewModels.Dialogs.Travel
{
    public class AirMissedSavingsViewModel : ValdaDorDialogViewModelBase
    {
        private IAirSearchOption _currentSearchOption;

        public AirMissedSavingsViewModel()
        {
            CloseOnBackgroundTap = false;
            UseBackgroundMask = true;
            SelectMissedSavingOptionClickCommand = new DelegateCommand<MissedSaving>(goToItineraryAction);
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // TryGetValue also requires the value to be an IAirSearchOption. Without it, no title,
            // message or option is set and the dialog stays open, since background taps don't
            // close it.
            if (parameters.TryGetValue("SelectAirSearchOption", out IAirSearchOption searchOption))
            {
                Title = "Missed Savings";
                Message = "Pick an alternative flight from the options to save your organisation money";
                CurrentSearchOption = searchOption;
            }
        }

        public override void OnDialogClosed() { }

        public IAirSearchOption CurrentSearchOption
        {
            get => _currentSearchOption;
            private set => SetProperty(ref _currentSearchOption, value);
        }

        public DelegateCommand<MissedSaving> SelectMissedSavingOptionClickCommand { get; }

        private void goToItineraryAction(MissedSaving saving)
        {
            // A null command parameter is ignored, so the dialog stays open until a real option is
            // chosen.
            if (saving is null) return;
            var dialogParameters = new DialogParameters
            {
                { "SelectedMissedSaving", saving }
            };
            CloseDialogAction(dialogParameters);
        }
    }
}
