/*
 * An entry under a label, with Text kept in step both ways. Setting Text writes into the entry,
 * and typing in the entry sets Text.
 */
using Xamarin.Forms;

namespace ValdaDor.Mobile.Controls.Table
{
    /// <summary>
    /// An entry with its label above it.
    /// </summary>
    public class LabelledEntry : StackLayout
    {
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(LabelledEntry), string.Empty,
                propertyChanged: (b, o, n) => ((LabelledEntry)b)._label.Text = (string)n);

        /// <summary>
        /// TwoWay is the default mode, so a plain binding on Text writes typed text back to its
        /// source without naming a mode.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(LabelledEntry), string.Empty, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((LabelledEntry)b)._entry.Text = (string)n);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(LabelledEntry), string.Empty,
                propertyChanged: (b, o, n) => ((LabelledEntry)b)._entry.Placeholder = (string)n);

        private readonly Label _label = new Label();
        private readonly Entry _entry = new Entry();

        public LabelledEntry()
        {
            Spacing = 0;
            // Typing sets Text, whose callback writes the same string back into the entry. Setting
            // an equal value raises no change, so no second TextChanged follows and the loop ends.
            _entry.TextChanged += (sender, args) => Text = args.NewTextValue;
            Children.Add(_label);
            Children.Add(_entry);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }
    }
}
