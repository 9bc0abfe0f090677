/*
 * A tappable menu card whose bindable properties push each new value straight into one of three
 * private labels, or rebuild the background gradient. Xamarin.Forms runs these callbacks only when
 * a value changes. Until a property is set, the card therefore looks the way the label
 * initialisers and the constructor left it, with no gradient at all. ClickCommand has no callback
 * and is read only when a tap arrives, so it can be swapped at any time.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Controls.Buttons
{
    /// <summary>
    /// A menu card with an icon, a title and a description, shaded with three gradient colours;
    /// tapping it runs ClickCommand.
    /// </summary>
    public class MenuButtonControl : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(MenuButtonControl), string.Empty,
                propertyChanged: (b, o, n) => ((MenuButtonControl)b)._title.Text = (string)n);

        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.Create(nameof(Description), typeof(string), typeof(MenuButtonControl), string.Empty,
                propertyChanged: (b, o, n) => ((MenuButtonControl)b)._description.Text = (string)n);

        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(string), typeof(MenuButtonControl), string.Empty,
                propertyChanged: (b, o, n) => ((MenuButtonControl)b)._icon.Text = (string)n);

        public static readonly BindableProperty IconColourProperty =
            BindableProperty.Create(nameof(IconColour), typeof(Color), typeof(MenuButtonControl), Color.White,
                propertyChanged: (b, o, n) => ((MenuButtonControl)b)._icon.TextColor = (Color)n);

        /// <summary>
        /// The three gradient colours share one callback that rebuilds the whole brush from all
        /// three current values. Setting only LightGradientColour therefore leaves the middle and
        /// end stops at Color.Default.
        /// </summary>
        public static readonly BindableProperty LightGradientColourProperty =
            BindableProperty.Create(nameof(LightGradientColour), typeof(Color), typeof(MenuButtonControl), Color.Default,
                propertyChanged: (b, o, n) => ((MenuButtonControl)b).updateBackground());

        public static readonly BindableProperty MediumGradientColourProperty =
            BindableProperty.Create(nameof(MediumGradientColour), typeof(Color), typeof(MenuButtonControl), Color.Default,
                propertyChanged: (b, o, n) => ((MenuButtonControl)b).updateBackground());

        public static readonly BindableProperty DarkGradientColourProperty =
            BindableProperty.Create(nameof(DarkGradientColour), typeof(Color), typeof(MenuButtonControl), Color.Default,
                propertyChanged: (b, o, n) => ((MenuButtonControl)b).updateBackground());

        /// <summary>
        /// There is no change callback; the tap handler reads the current command each time, so a
        /// later rebinding takes effect on the next tap.
        /// </summary>
        public static readonly BindableProperty ClickCommandProperty =
            BindableProperty.Create(nameof(ClickCommand), typeof(ICommand), typeof(MenuButtonControl));

        /// <summary>
        /// The icon is shown as label text, so Icon must be characters to print rather than an
        /// image path.
        /// </summary>
        private readonly Label _icon = new Label { FontSize = 24, VerticalOptions = LayoutOptions.Center };
        private readonly Label _title = new Label { FontSize = 16, FontAttributes = FontAttributes.Bold, TextColor = Color.White };
        private readonly Label _description = new Label { FontSize = 12, TextColor = Color.White };

        public MenuButtonControl()
        {
            Margin = new Thickness(10, 5);
            Padding = new Thickness(15);
            // Title sits above description and fills the width that the icon leaves free in the
            // horizontal row below.
            var text = new StackLayout { Spacing = 2, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { _title, _description } };
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 15, Children = { _icon, text } };

            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, args) =>
            {
                // With no command bound, the null-conditional gives null and the comparison with
                // true fails, so the tap does nothing. A command whose CanExecute(null) is false
                // is skipped too, and the parameter is always null.
                if (ClickCommand?.CanExecute(null) == true)
                    ClickCommand.Execute(null);
            };
            GestureRecognizers.Add(tap);
        }

        private void updateBackground()
        {
            // The gradient runs diagonally from the top-left (0,0) to the bottom-right (1,1), with
            // the medium colour halfway along.
            Background = new LinearGradientBrush(new GradientStopCollection
            {
                new GradientStop(LightGradientColour, 0f),
                new GradientStop(MediumGradientColour, 0.5f),
                new GradientStop(DarkGradientColour, 1f)
            }, new Point(0, 0), new Point(1, 1));
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public Color IconColour
        {
            get => (Color)GetValue(IconColourProperty);
            set => SetValue(IconColourProperty, value);
        }

        public Color LightGradientColour
        {
            get => (Color)GetValue(LightGradientColourProperty);
            set => SetValue(LightGradientColourProperty, value);
        }

        public Color MediumGradientColour
        {
            get => (Color)GetValue(MediumGradientColourProperty);
            set => SetValue(MediumGradientColourProperty, value);
        }

        public Color DarkGradientColour
        {
            get => (Color)GetValue(DarkGradientColourProperty);
            set => SetValue(DarkGradientColourProperty, value);
        }

        public ICommand ClickCommand
        {
            get => (ICommand)GetValue(ClickCommandProperty);
            set => SetValue(ClickCommandProperty, value);
        }
    }
}
