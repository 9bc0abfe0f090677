/*
 * A two-row grid: the title and detail labels share the first row, and the bottom border spans
 * both columns in the second. Each bindable property pushes its value into one private child. The
 * columns are 1.5* and 2*, so the title gets 1.5/3.5, about 43% of the width, and the detail about
 * 57%, right-aligned.
 */
using Xamarin.Forms;

namespace ValdaDor.Mobile.Controls.Table
{
    /// <summary>
    ///     A control showing a title and its detail on one row, like <see cref="CurrencyDisplayControl" />
    ///     for values that are not currency, with an optional bottom border
    /// </summary>
    public class GeneralDisplayControl : Grid
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(GeneralDisplayControl), string.Empty,
                propertyChanged: (b, o, n) => ((GeneralDisplayControl)b)._title.Text = (string)n);

        public static readonly BindableProperty DetailProperty =
            BindableProperty.Create(nameof(Detail), typeof(string), typeof(GeneralDisplayControl), string.Empty,
                propertyChanged: (b, o, n) => ((GeneralDisplayControl)b)._detail.Text = (string)n);

        /// <summary>
        /// There is no default value, so the labels keep their own style until one is set. Setting
        /// null clears it.
        /// </summary>
        public static readonly BindableProperty TitleStyleProperty =
            BindableProperty.Create(nameof(TitleStyle), typeof(Style), typeof(GeneralDisplayControl),
                propertyChanged: (b, o, n) => ((GeneralDisplayControl)b)._title.Style = (Style)n);

        public static readonly BindableProperty DetailStyleProperty =
            BindableProperty.Create(nameof(DetailStyle), typeof(Style), typeof(GeneralDisplayControl),
                propertyChanged: (b, o, n) => ((GeneralDisplayControl)b)._detail.Style = (Style)n);

        /// <summary>
        /// The default is true and the border starts visible. Because the callback fires only on
        /// change, only setting false actually does something, hiding the line.
        /// </summary>
        public static readonly BindableProperty ShowBottomBorderProperty =
            BindableProperty.Create(nameof(ShowBottomBorder), typeof(bool), typeof(GeneralDisplayControl), true,
                propertyChanged: (b, o, n) => ((GeneralDisplayControl)b)._bottomBorder.IsVisible = (bool)n);

        private readonly Label _title = new Label { HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center };
        private readonly Label _detail = new Label { HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
        private readonly BoxView _bottomBorder = new BoxView { HeightRequest = 1, Color = Color.LightGray };

        public GeneralDisplayControl()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The second row has a fixed height of 1 to fit the border, and it keeps that height
            // even while ShowBottomBorder hides the border.
            RowDefinitions.Add(new RowDefinition { Height = 1 });
            Children.Add(_title, 0, 0);
            Children.Add(_detail, 1, 0);
            Children.Add(_bottomBorder, 0, 1);
            // Without the span the border would cover only the title column.
            SetColumnSpan(_bottomBorder, 2);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Detail
        {
            get => (string)GetValue(DetailProperty);
            set => SetValue(DetailProperty, value);
        }

        public Style TitleStyle
        {
            get => (Style)GetValue(TitleStyleProperty);
            set => SetValue(TitleStyleProperty, value);
        }

        public Style DetailStyle
        {
            get => (Style)GetValue(DetailStyleProperty);
            set => SetValue(DetailStyleProperty, value);
        }

        public bool ShowBottomBorder
        {
            get => (bool)GetValue(ShowBottomBorderProperty);
            set => SetValue(ShowBottomBorderProperty, value);
        }
    }
}
