// Stands in for the step progress bar of Syncfusion.SfProgressBar.XForms: a StackLayout of step
// views, each with its status and text, and the step styles the page sets. Nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public enum StepStatus
    {
        NotStarted,
        InProgress,
        Completed
    }

    public class StepView : View
    {
        public static readonly BindableProperty StatusProperty =
            BindableProperty.Create(nameof(Status), typeof(StepStatus), typeof(StepView), StepStatus.NotStarted);
        public static readonly BindableProperty PrimaryFormattedTextProperty =
            BindableProperty.Create(nameof(PrimaryFormattedText), typeof(FormattedString), typeof(StepView),
                propertyChanged: (b, o, n) => ((StepView)b).shareBindingContext());

        public StepStatus Status { get => (StepStatus)GetValue(StatusProperty); set => SetValue(StatusProperty, value); }

        /// <summary>The step's text; its spans bind against the step's BindingContext.</summary>
        public FormattedString PrimaryFormattedText { get => (FormattedString)GetValue(PrimaryFormattedTextProperty); set => SetValue(PrimaryFormattedTextProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            shareBindingContext();
        }

        private void shareBindingContext()
        {
            if (PrimaryFormattedText != null)
                SetInheritedBindingContext(PrimaryFormattedText, BindingContext);
        }
    }

    public class SfStepProgressBar : StackLayout
    {
        /// <summary>
        /// The three step styles are only stored; nothing here applies them to the StepView
        /// children by their Status, while the real bar styles each step after its status.
        /// </summary>
        public static readonly BindableProperty NotStartedStepStyleProperty =
            BindableProperty.Create(nameof(NotStartedStepStyle), typeof(Style), typeof(SfStepProgressBar));
        public static readonly BindableProperty InProgressStepStyleProperty =
            BindableProperty.Create(nameof(InProgressStepStyle), typeof(Style), typeof(SfStepProgressBar));
        public static readonly BindableProperty CompletedStepStyleProperty =
            BindableProperty.Create(nameof(CompletedStepStyle), typeof(Style), typeof(SfStepProgressBar));

        public Style NotStartedStepStyle { get => (Style)GetValue(NotStartedStepStyleProperty); set => SetValue(NotStartedStepStyleProperty, value); }
        public Style InProgressStepStyle { get => (Style)GetValue(InProgressStepStyleProperty); set => SetValue(InProgressStepStyleProperty, value); }
        public Style CompletedStepStyle { get => (Style)GetValue(CompletedStepStyleProperty); set => SetValue(CompletedStepStyleProperty, value); }
    }
}
