/*
 * Bindable model of one cart step whose Status setter drives three display flags: IsLocked,
 * ShowOpenView and ShowCompletedView. Setting Status is what keeps these flags consistent with
 * each other; assigning a flag directly can leave it out of step with Status. The title,
 * description and icon strings are independent of Status.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep
{
    public class CartStep : BindableBase
    {
        private string _completeIcon = "";
        private string _description = "";
        private string _errorIcon = "";

        private bool _isLocked = false;
        private string _lockIcon = "";

        private bool _showCompletedView = false;
        private bool _showOpenView = false;

        /// <summary>
        /// Status starts as Open, but all three flags start false, because the Open mapping runs
        /// only when Status is assigned.
        /// </summary>
        private CartStepStatusType _status = CartStepStatusType.Open;
        private int _stepNumber = 0;
        private string _title = "";

        public string Title { get => _title; set => SetProperty(ref _title, value); }
        public string Description { get => _description; set => SetProperty(ref _description, value); }

        public CartStepStatusType Status
        {
            get => _status;
            set
            {
                if (_status != value)
                {
                    SetProperty(ref _status, value);
                }

                // This is raised even when the value is unchanged, and the switch below always
                // re-applies the flags, so reassigning the same status refreshes bindings.
                // Listeners to Status run before the flags change, so they still see the old flag
                // values.
                RaisePropertyChanged("Status");
                switch (value)
                {
                    case CartStepStatusType.Open:
                        IsLocked = false;
                        ShowCompletedView = false;
                        ShowOpenView = true;
                        break;

                    case CartStepStatusType.Complete:
                        IsLocked = false;
                        ShowCompletedView = true;
                        ShowOpenView = false;
                        break;

                    case CartStepStatusType.Locked:
                        IsLocked = true;
                        ShowCompletedView = false;
                        ShowOpenView = false;
                        break;

                    // Error sets the same flags as Complete, so a view must read Status itself to
                    // tell the two apart.
                    case CartStepStatusType.Error:
                        IsLocked = false;
                        ShowCompletedView = true;
                        ShowOpenView = false;
                        break;

                    // Any other enum value is treated like Locked: the step is locked and both
                    // views are hidden.
                    default:
                        IsLocked = true;
                        ShowCompletedView = false;
                        ShowOpenView = false;
                        break;
                }
            }
        }

        public int StepNumber
        {
            get => _stepNumber;
            set => SetProperty(ref _stepNumber, value);
        }

        public bool IsLocked
        {
            get => _isLocked;
            set => SetProperty(ref _isLocked, value);
        }

        public bool ShowOpenView
        {
            get => _showOpenView;
            set => SetProperty(ref _showOpenView, value);
        }

        public bool ShowCompletedView
        {
            get => _showCompletedView;
            set => SetProperty(ref _showCompletedView, value);
        }

        public string LockIcon { get => _lockIcon; set => SetProperty(ref _lockIcon, value); }
        public string CompleteIcon { get => _completeIcon; set => SetProperty(ref _completeIcon, value); }
        public string ErrorIcon { get => _errorIcon; set => SetProperty(ref _errorIcon, value); }
    }
}
