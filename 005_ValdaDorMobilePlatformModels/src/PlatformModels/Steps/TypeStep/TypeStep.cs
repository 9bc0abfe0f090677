/*
 * Bindable model of a selectable type step whose Status setter maps Open, ComingSoon and Locked
 * onto three view flags, with exactly one flag set true for each. The initial fields already match
 * the Open default, with only ShowOpenView true, so no setter call is needed before first display.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.TypeStep
{
    public class TypeStep : BindableBase
    {
        private string _description = "";
        private bool _showComingSoonView = false;
        private bool _showLockedView = false;
        private bool _showOpenView = true;
        private TypeStepStatusType _status = TypeStepStatusType.Open;
        private string _stepIcon = "";
        private string _title = "";
        private string _typeValue = "";
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        public string Description { get => _description; set => SetProperty(ref _description, value); }
        public string TypeValue { get => _typeValue; set => SetProperty(ref _typeValue, value); }

        public TypeStepStatusType Status
        {
            get => _status;
            set
            {
                // SetProperty notifies listeners of Status before the switch runs, so they see the
                // old flag values; the flags are re-applied even when Status did not change.
                SetProperty(ref _status, value);

                // There is no default branch: any other enum value leaves all three flags as they
                // were, for example still showing the open view after a switch away from Open.
                switch (value)
                {
                    case TypeStepStatusType.Open:
                        ShowLockedView = false;
                        ShowComingSoonView = false;
                        ShowOpenView = true;
                        break;

                    case TypeStepStatusType.ComingSoon:
                        ShowLockedView = false;
                        ShowComingSoonView = true;
                        ShowOpenView = false;
                        break;

                    case TypeStepStatusType.Locked:
                        ShowLockedView = true;
                        ShowComingSoonView = false;
                        ShowOpenView = false;
                        break;
                }
            }
        }

        public bool ShowComingSoonView
        {
            get => _showComingSoonView;
            set => SetProperty(ref _showComingSoonView, value);
        }

        public bool ShowOpenView
        {
            get => _showOpenView;
            set => SetProperty(ref _showOpenView, value);
        }

        public bool ShowLockedView
        {
            get => _showLockedView;
            set => SetProperty(ref _showLockedView, value);
        }

        /// <summary>
        /// StepIcon, like Title, Description and TypeValue, is independent of Status and starts
        /// empty.
        /// </summary>
        public string StepIcon { get => _stepIcon; set => SetProperty(ref _stepIcon, value); }
    }
}
