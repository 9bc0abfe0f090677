/*
 * Defines two bindable views for a booking cart step. CartStepView draws its own layout through a
 * control template: labels bound to its Title and Description, then a ContentPresenter that shows
 * whatever is set as the view's Content. Its remaining properties and CartStepStatusView's Status
 * only store values for bindings to set and read.
 */
using ValdaDor.Mobile.Platform.Models.PlatformModels.Steps.CartStep;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Controls
{
    /// <summary>
    /// One numbered step of a booking cart: its title and description above the step's own content.
    /// </summary>
    public class CartStepView : ContentView
    {
        /// <summary>
        /// No default value is given, so the strings start as null, the bools as false, StepNumber
        /// as 0 and Status as the enum's zero value.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CartStepView));
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(CartStepView));
        public static readonly BindableProperty ShowCompletedViewProperty = BindableProperty.Create(nameof(ShowCompletedView), typeof(bool), typeof(CartStepView));
        public static readonly BindableProperty ShowOpenViewProperty = BindableProperty.Create(nameof(ShowOpenView), typeof(bool), typeof(CartStepView));
        public static readonly BindableProperty IsLockedProperty = BindableProperty.Create(nameof(IsLocked), typeof(bool), typeof(CartStepView));
        public static readonly BindableProperty StatusProperty = BindableProperty.Create(nameof(Status), typeof(CartStepStatusType), typeof(CartStepView));
        public static readonly BindableProperty StepNumberProperty = BindableProperty.Create(nameof(StepNumber), typeof(int), typeof(CartStepView));

        public CartStepView()
        {
            // The factory builds new labels each time the template is applied.
            // RelativeBindingSource.TemplatedParent binds them to this view's properties, so a
            // later change to Title or Description updates the shown text.
            ControlTemplate = new ControlTemplate(() =>
            {
                var title = new Label();
                title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: RelativeBindingSource.TemplatedParent));
                var description = new Label();
                description.SetBinding(Label.TextProperty, new Binding(nameof(Description), source: RelativeBindingSource.TemplatedParent));
                // The vertical StackLayout stacks the title, then the description, then the step's
                // own content.
                return new StackLayout { Children = { title, description, new ContentPresenter() } };
            });
        }

        /// <summary>
        /// Each property reads and writes through its BindableProperty, so values set in code,
        /// XAML, styles or bindings share one store.
        /// </summary>
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string Description { get => (string)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }
        public bool ShowCompletedView { get => (bool)GetValue(ShowCompletedViewProperty); set => SetValue(ShowCompletedViewProperty, value); }
        public bool ShowOpenView { get => (bool)GetValue(ShowOpenViewProperty); set => SetValue(ShowOpenViewProperty, value); }
        public bool IsLocked { get => (bool)GetValue(IsLockedProperty); set => SetValue(IsLockedProperty, value); }
        public CartStepStatusType Status { get => (CartStepStatusType)GetValue(StatusProperty); set => SetValue(StatusProperty, value); }
        public int StepNumber { get => (int)GetValue(StepNumberProperty); set => SetValue(StepNumberProperty, value); }
    }

    /// <summary>
    /// The status of a booking cart step.
    /// </summary>
    public class CartStepStatusView : ContentView
    {
        /// <summary>
        /// Status starts as the enum's zero value, since no default is given.
        /// </summary>
        public static readonly BindableProperty StatusProperty = BindableProperty.Create(nameof(Status), typeof(CartStepStatusType), typeof(CartStepStatusView));

        public CartStepStatusType Status { get => (CartStepStatusType)GetValue(StatusProperty); set => SetValue(StatusProperty, value); }
    }
}
