/*
 * Bindable model of one booking confirmation step: title, icon, step type, a Syncfusion
 * progress-bar StepStatus and visibility, each raising change notification on set. Nothing links
 * these properties; unlike the cart and type steps, Status drives no other flag.
 */
using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums.Booking;
using Prism.Mvvm;
using Syncfusion.XForms.ProgressBar;

namespace ValdaDor.Mobile.Platform.Models.PlatformModels.Travel.Step
{
    public class BookingConfirmationStep : BindableBase
    {
        private string _title = "";
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        private string _icon = "";
        public string Icon { get => _icon; set => SetProperty(ref _icon, value); }
        private BookingConfirmationStepType _stepType = BookingConfirmationStepType.Summary;
        public BookingConfirmationStepType StepType { get => _stepType; set => SetProperty(ref _stepType, value); }
        private StepStatus _status = default(StepStatus);
        public StepStatus Status { get => _status; set => SetProperty(ref _status, value); }
        /// <summary>
        /// Hidden by default; StepType starts at Summary, and Status starts at the StepStatus
        /// enum's zero member.
        /// </summary>
        private bool _isVisible = false;
        public bool IsVisible { get => _isVisible; set => SetProperty(ref _isVisible, value); }
    }
}
