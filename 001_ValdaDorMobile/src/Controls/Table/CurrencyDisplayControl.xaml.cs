using System.Globalization;
using ValdaDor.Mobile.Platform.Models.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Controls.Table
{
	/// <summary>
	///     A control representing a currency value within a column that needs to be colour coded
	///     e.g. total may need to be highlighted in red if perks redemption is less than the tax paid
	/// </summary>
	/// <remarks>
	///     Prior to columns being collapsable, this was intended to be used within
	///     <see cref="CollapsableTableHeaderControl" />
	///     but it is possible to use elsewhere assuming that any title label associated with the value
	///     is in its own cell (to get the correct width calculation)
	/// </remarks>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CurrencyDisplayControl : Grid
	{
		/// <summary>
		///     Constructor
		/// </summary>
		public CurrencyDisplayControl()
		{
			InitializeComponent();
			// Named elements exist only after InitializeComponent, so the initial values are
			// applied here. Property-changed callbacks do not fire for a bindable property's
			// default value, so without this call the empty title, the zero total with its colour
			// and the visible border would never reach the labels.
			setupView();
		}

		/// <summary>
		///     Sets local content values
		/// </summary>
		private void setupView()
		{
			setTitle(TitleElement, Title);
			setTitleStyle(TitleElement, Style);
			setTotal(TotalElement, CurrencyFrame, CurrencyElement, Total, TotalColor);
			setTotalStyle(TotalElement, Style);
			setCurrencyCode(CurrencyElement, CurrencyCode);
			setBottomBorderVisibility(BottomBorderElement, ShowBottomBorder);
		}

		/// <summary>
		///     Gets/sets the title for the control
		/// </summary>
		public string Title
		{
			get => GetValue(TitleProperty).ToString();
			set => SetValue(TitleProperty, value);
		}

		/// <summary>
		///     Gets/sets the style that the title uses
		/// </summary>
		public Style TitleStyle
		{
			get => (Style)GetValue(TitleStyleProperty);
			set => SetValue(TitleStyleProperty, value);
		}

		/// <summary>
		///     Gets/sets the currency value to display
		/// </summary>
		public decimal Total
		{
			get => (decimal)GetValue(TotalProperty);
			set => SetValue(TotalProperty, value);
		}

		/// <summary>
		///     Gets/sets the style for the total field
		/// </summary>
		public Style TotalStyle
		{
			get => (Style)GetValue(TotalStyleProperty);
			set => SetValue(TotalStyleProperty, value);
		}

		/// <summary>
		///     Gets/sets the color for the total field
		/// </summary>
		/// <remarks>Value of Color.Default means this will be controlled by the underlying value</remarks>
		public Color TotalColor
		{
			get => (Color)GetValue(TotalColorProperty);
			set => SetValue(TotalColorProperty, value);
		}

		/// <summary>
		///     Gets/sets the currency code, displayed on the end of the value
		/// </summary>
		public string CurrencyCode
		{
			get => GetValue(CurrencyCodeProperty).ToString();
			set => SetValue(CurrencyCodeProperty, value);
		}

		/// <summary>
		///     Gets/sets a flag indicating whether a border should be shown under the control
		/// </summary>
		/// <remarks>Typically shown when this is used to make a header control as the last element</remarks>
		public bool ShowBottomBorder
		{
			get => (bool)GetValue(ShowBottomBorderProperty);
			set => SetValue(ShowBottomBorderProperty, value);
		}

		/// <summary>
		///     Property used data-binding with <see cref="Title"/>
		/// </summary>
		public static readonly BindableProperty TitleProperty =
			BindableProperty.Create(nameof(Title), typeof(string), typeof(CurrencyDisplayControl), "", propertyChanged: titlePropertyChanged);

		/// <summary>
		///     Property used data-binding with <see cref="TitleStyle"/>
		/// </summary>
		public static readonly BindableProperty TitleStyleProperty =
			BindableProperty.Create(nameof(TitleStyle), typeof(Style), typeof(CurrencyDisplayControl), null, propertyChanged: titleStylePropertyChanged);

		/// <summary>
		///     Property used data-binding with <see cref="Total"/>
		/// </summary>
		public static readonly BindableProperty TotalProperty =
			BindableProperty.Create(nameof(Total), typeof(decimal), typeof(CurrencyDisplayControl), 0.0M, propertyChanged: totalPropertyChanged);

		/// <summary>
		///     Property used data-binding with <see cref="TotalStyle"/>
		/// </summary>
		public static readonly BindableProperty TotalStyleProperty =
			BindableProperty.Create(nameof(TotalStyle), typeof(Style), typeof(CurrencyDisplayControl), null, propertyChanged: totalStylePropertyChanged);

		/// <summary>
		///     Property used data-binding with <see cref="TotalColor"/>
		/// </summary>
		public static readonly BindableProperty TotalColorProperty =
			BindableProperty.Create(nameof(TotalColor), typeof(Color), typeof(CurrencyDisplayControl), Color.Default, propertyChanged: totalColorPropertyChanged);

		/// <summary>
		///     Property used data-binding with <see cref="CurrencyCode"/>
		/// </summary>
		public static readonly BindableProperty CurrencyCodeProperty =
			BindableProperty.Create(nameof(CurrencyCode), typeof(string), typeof(CurrencyDisplayControl), "", propertyChanged: currencyCodePropertyChanged);

		/// <summary>
		///     Property used data-binding with <see cref="ShowBottomBorder"/>
		/// </summary>
		public static readonly BindableProperty ShowBottomBorderProperty =
			BindableProperty.Create(nameof(ShowBottomBorder), typeof(bool), typeof(CurrencyDisplayControl), true,
									propertyChanged: showBottomBorderPropertyChanged);

		/// <summary>
		///     Data-bound version of setter for <see cref="Title"/>
		/// </summary>
		/// <param name="bindable">The control to manipulate</param>
		/// <param name="oldValue">The previous value of the control</param>
		/// <param name="newValue">The new value for the control</param>
		private static void titlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// The callbacks are registered only on properties owned by this type, so the bindable
			// is always this control.
			var control = (CurrencyDisplayControl)bindable;

			setTitle(control.TitleElement, newValue);
		}

		/// <summary>
		///     Data-bound version of setter for <see cref="TitleStyle"/>
		/// </summary>
		/// <param name="bindable">The control to manipulate</param>
		/// <param name="oldValue">The previous value of the control</param>
		/// <param name="newValue">The new value for the control</param>
		private static void titleStylePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CurrencyDisplayControl)bindable;
			// A null or non-Style value leaves the title's current style in place. Clearing
			// TotalStyle, by contrast, falls back to the default bold style.
			if (!(newValue is Style style))
			{
				return;
			}
			setTitleStyle(control.TitleElement, style);
		}

		/// <summary>
		///     Data-bound version of setter for <see cref="Total"/>
		/// </summary>
		/// <param name="bindable">The control to manipulate</param>
		/// <param name="oldValue">The previous value of the control</param>
		/// <param name="newValue">The new value for the control</param>
		private static void totalPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CurrencyDisplayControl)bindable;

			// Total is declared as decimal, so any other value type is ignored and the displayed
			// amount stays as it was.
			if (newValue is decimal total)
			{
				// This passes the current TotalColor so an explicit colour survives a change of
				// amount. Only when it is Color.Default does the colour follow the new sign.
				setTotal(control.TotalElement, control.CurrencyFrame, control.CurrencyElement, total, control.TotalColor);
			}
		}

		/// <summary>
		///     Data-bound version of setter for <see cref="TotalStyle"/>
		/// </summary>
		/// <param name="bindable">The control to manipulate</param>
		/// <param name="oldValue">The previous value of the control</param>
		/// <param name="newValue">The new value for the control</param>
		private static void totalStylePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CurrencyDisplayControl)bindable;

			setTotalStyle(control.TotalElement, newValue);
		}

		/// <summary>
		///     Data-bound version of setter for <see cref="TotalColor"/>
		/// </summary>
		/// <param name="bindable">The control to manipulate</param>
		/// <param name="oldValue">The previous value of the control</param>
		/// <param name="newValue">The new value for the control</param>
		private static void totalColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CurrencyDisplayControl)bindable;

			// This reads the current Total, so resetting TotalColor to Color.Default re-derives
			// the colour from the sign. Setting a colour overrides it without touching the text.
			setTotalColor(control.TotalElement, control.CurrencyFrame, control.CurrencyElement, control.Total, newValue);
		}

		/// <summary>
		///     Data-bound version of setter for <see cref="CurrencyCode"/>
		/// </summary>
		/// <param name="bindable">The control to manipulate</param>
		/// <param name="oldValue">The previous value of the control</param>
		/// <param name="newValue">The new value for the control</param>
		private static void currencyCodePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CurrencyDisplayControl)bindable;

			setCurrencyCode(control.CurrencyElement, newValue);
		}

		/// <summary>
		///     Data-bound version of setter for <see cref="ShowBottomBorder"/>
		/// </summary>
		/// <param name="bindable">The control to manipulate</param>
		/// <param name="oldValue">The previous value of the control</param>
		/// <param name="newValue">The new value for the control</param>
		private static void showBottomBorderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (CurrencyDisplayControl)bindable;

			setBottomBorderVisibility(control.BottomBorderElement, newValue);
		}

		/// <summary>
		///     Sets the title value for the control
		/// </summary>
		/// <param name="control">The control to set</param>
		/// <param name="value">The new value for the control</param>
		private static void setTitle(Label control, object value)
		{
			// A null or non-string title becomes empty text rather than clearing the label some
			// other way.
			if (!(value is string text))
			{
				text = "";
			}

			control.Text = text;
		}

		/// <summary>
		///     Sets the style for the title part of the control
		/// </summary>
		/// <param name="control">The control to set</param>
		/// <param name="value">The new value for the control</param>
		private static void setTitleStyle(Label control, object value)
		{
			if (!(value is Style style))
			{
				// The fallback style is looked up by key in the application resources each time no
				// style is supplied.
				style = ResourceDictionaryHelper.GetResourceValue<Style>("ValdaDor.Mobile.Controls.Label.SmallParagraph");
			}

			control.Style = style;
		}

		/// <summary>
		///     Sets the value of the total area of the control
		/// </summary>
		/// <param name="totalControl">Control representing the total area of the control</param>
		/// <param name="currencyFrameControl">Control representing the frame around the currency</param>
		/// <param name="currencyCodeControl">Control representing the currency code</param>
		/// <param name="number">The new numeric value</param>
		/// <param name="totalColor">The colour to set. If this is set to <see cref="Color.Default"/>, it will be derived from th value.</param>
		private static void setTotal(Label totalControl, Frame currencyFrameControl, Label currencyCodeControl, object number, object totalColor)
		{
			// A non-decimal amount is shown and coloured as zero, giving "00.00" in the neutral
			// colour.
			if (!(number is decimal amount))
			{
				amount = 0.0M;
			}

			// The invariant culture keeps a comma for grouping and a point for decimals whatever
			// the device locale. Two integer placeholders give at least two integer digits: 1234.5
			// shows as "1,234.50" and 5 shows as "05.00".
			totalControl.Text = amount.ToString("0,0.00", CultureInfo.InvariantCulture);
			// The colour is reapplied on every amount change because the sign, and so the derived
			// colour, may have changed.
			setTotalColor(totalControl, currencyFrameControl, currencyCodeControl, amount, totalColor);
		}

		/// <summary>
		///     Sets the style for the total part of the control
		/// </summary>
		/// <param name="control">The control to set</param>
		/// <param name="value">The new value for the control</param>
		private static void setTotalStyle(Label control, object value)
		{
			if (!(value is Style style))
			{
				// With no TotalStyle, the amount uses the same bold paragraph style that the XAML
				// gives the currency code.
				style = ResourceDictionaryHelper.GetResourceValue<Style>("ValdaDor.Mobile.Controls.Label.Paragraph.Bold");
			}

			control.Style = style;
		}

		/// <summary>
		///     Sets the colour of the total part of the control
		/// </summary>
		/// <param name="totalControl">Control representing the total area of the control</param>
		/// <param name="currencyFrameControl">Control representing the frame around the currency</param>
		/// <param name="currencyCodeControl">Control representing the currency code</param>
		/// <param name="number">The numeric value for the control</param>
		/// <param name="color">The new color for the control</param>
		private static void setTotalColor(Label totalControl, Frame currencyFrameControl, Label currencyCodeControl, object number, object color)
		{
			// A missing or non-Color value is treated as Color.Default, so colouring falls back to
			// the sign of the amount.
			if (!(color is Color controlColor))
			{
				controlColor = Color.Default;
			}

			if (!(number is decimal amount))
			{
				amount = 0.0M;
			}

			// Color.Default works as a sentinel meaning "derive from the sign". Any other colour
			// is applied unchanged, whatever the amount.
			if (controlColor == Color.Default)
			{
				// The amount, the frame border and the currency code always get the same colour,
				// so the boxed code matches the number.
				totalControl.TextColor = getCurrencyColour(amount);
				currencyFrameControl.BorderColor = getCurrencyColour(amount);
				currencyCodeControl.TextColor = getCurrencyColour(amount);
			}
			else
			{
				totalControl.TextColor = controlColor;
				currencyFrameControl.BorderColor = controlColor;
				currencyCodeControl.TextColor = controlColor;
			}
		}

		/// <summary>
		///     Sets the displayed currency code
		/// </summary>
		/// <param name="control">The control to set</param>
		/// <param name="value">The new value for the control</param>
		private static void setCurrencyCode(Label control, object value)
		{
			// A null or non-string currency code becomes empty text, leaving an empty bordered
			// box.
			if (!(value is string text))
			{
				text = "";
			}

			control.Text = text;
		}

		/// <summary>
		///     Sets the visibility of the bottom border of the control
		/// </summary>
		/// <param name="control">The control to set</param>
		/// <param name="value">The new value for the control</param>
		private static void setBottomBorderVisibility(BoxView control, object value)
		{
			// A non-bool value hides the border, although the property's default of true shows it.
			if (!(value is bool flag))
			{
				flag = false;
			}

			control.IsVisible = flag;
		}

		/// <summary>
		///     Gets a Color based on the total amount
		/// </summary>
		/// <param name="total">The value to check against</param>
		/// <returns>A Color based on the total</returns>
		private static Color getCurrencyColour(decimal total)
		{
			// Only an exact zero is neutral. Decimal negative zero compares equal to zero, but an
			// amount such as 0.001 prints as 00.00 and is still coloured green.
			if (total == 0.0M)
			{
				return ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Charcoal");
			}

			return total > 0.0M
					   ? ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.GreenPrimary")
					   : ResourceDictionaryHelper.GetResourceValue<Color>("ValdaDor.Color.Crimson");
		}
	}
}
