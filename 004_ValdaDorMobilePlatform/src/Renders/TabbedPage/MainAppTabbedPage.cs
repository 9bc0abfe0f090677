/*
 * Holds the tab bar's settings as bindable properties so XAML, styles and view model bindings can
 * set them, and each change goes out through the BindableObject property system, where a platform
 * renderer can observe it. Every property pairs a static BindableProperty field with a CLR wrapper
 * whose getter and setter only call GetValue and SetValue. The page adds one piece of behaviour:
 * on each appearance it calls its view model, if the binding context is a ValdaDorViewModelBase,
 * before the base class runs.
 */
using System.Windows.Input;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Navigation;
using Xamarin.Forms;

namespace ValdaDor.Mobile.Platform.Renders.TabbedPage
{
    /// <summary>
    /// The main tabbed page: a tab bar with a centre button and up to three floating action buttons
    /// (left, middle, right) above it, each shown by its Show flag and drawn by the platform
    /// renderer from the colours, icons and fonts below. A tapped action button runs
    /// ActionButtonCommand with that button's item.
    /// </summary>
    public class MainAppTabbedPage : Xamarin.Forms.TabbedPage
    {
        /// <summary>
        /// Registered under the CLR property's name through nameof, so a rename keeps XAML,
        /// bindings and styles pointing at the same key; with no default value given, this bool
        /// reads false until set.
        /// </summary>
        public static readonly BindableProperty ShowCenterButtonProperty =
            BindableProperty.Create(nameof(ShowCenterButton), typeof(bool), typeof(MainAppTabbedPage));

        /// <summary>
        /// Each action button flag is independent of the others and of ShowCenterButton, so any mix
        /// of the four can be on at once.
        /// </summary>
        public static readonly BindableProperty ShowLeftActionButtonProperty =
            BindableProperty.Create(nameof(ShowLeftActionButton), typeof(bool), typeof(MainAppTabbedPage));

        public static readonly BindableProperty ShowMiddleActionButtonProperty =
            BindableProperty.Create(nameof(ShowMiddleActionButton), typeof(bool), typeof(MainAppTabbedPage));

        public static readonly BindableProperty ShowRightActionButtonProperty =
            BindableProperty.Create(nameof(ShowRightActionButton), typeof(bool), typeof(MainAppTabbedPage));

        /// <summary>
        /// One command serves all three action buttons, so its handler must tell them apart by the
        /// AppActionButtonItem it is given.
        /// </summary>
        public static readonly BindableProperty ActionButtonCommandProperty =
            BindableProperty.Create(nameof(ActionButtonCommand), typeof(ICommand), typeof(MainAppTabbedPage));

        /// <summary>
        /// Each item is the value handed to ActionButtonCommand for its button, so two buttons
        /// given the same item instance cannot be told apart by the command.
        /// </summary>
        public static readonly BindableProperty LeftActionButtonItemProperty =
            BindableProperty.Create(nameof(LeftActionButtonItem), typeof(AppActionButtonItem), typeof(MainAppTabbedPage));

        public static readonly BindableProperty MiddleActionButtonItemProperty =
            BindableProperty.Create(nameof(MiddleActionButtonItem), typeof(AppActionButtonItem), typeof(MainAppTabbedPage));

        public static readonly BindableProperty RightActionButtonItemProperty =
            BindableProperty.Create(nameof(RightActionButtonItem), typeof(AppActionButtonItem), typeof(MainAppTabbedPage));

        /// <summary>
        /// The centre button is styled by three values: its fill colour, its icon text and the
        /// icon's colour; each action button below has the same three.
        /// </summary>
        public static readonly BindableProperty CenterButtonColourProperty =
            BindableProperty.Create(nameof(CenterButtonColour), typeof(Color), typeof(MainAppTabbedPage));

        public static readonly BindableProperty CenterButtonIconProperty =
            BindableProperty.Create(nameof(CenterButtonIcon), typeof(string), typeof(MainAppTabbedPage));

        public static readonly BindableProperty CenterIconColourProperty =
            BindableProperty.Create(nameof(CenterIconColour), typeof(Color), typeof(MainAppTabbedPage));

        public static readonly BindableProperty LeftActionButtonColourProperty =
            BindableProperty.Create(nameof(LeftActionButtonColour), typeof(Color), typeof(MainAppTabbedPage));

        public static readonly BindableProperty LeftActionButtonIconProperty =
            BindableProperty.Create(nameof(LeftActionButtonIcon), typeof(string), typeof(MainAppTabbedPage));

        public static readonly BindableProperty LeftActionIconColourProperty =
            BindableProperty.Create(nameof(LeftActionIconColour), typeof(Color), typeof(MainAppTabbedPage));

        public static readonly BindableProperty MiddleActionButtonColourProperty =
            BindableProperty.Create(nameof(MiddleActionButtonColour), typeof(Color), typeof(MainAppTabbedPage));

        public static readonly BindableProperty MiddleActionButtonIconProperty =
            BindableProperty.Create(nameof(MiddleActionButtonIcon), typeof(string), typeof(MainAppTabbedPage));

        public static readonly BindableProperty MiddleActionIconColourProperty =
            BindableProperty.Create(nameof(MiddleActionIconColour), typeof(Color), typeof(MainAppTabbedPage));

        public static readonly BindableProperty RightActionButtonColourProperty =
            BindableProperty.Create(nameof(RightActionButtonColour), typeof(Color), typeof(MainAppTabbedPage));

        public static readonly BindableProperty RightActionButtonIconProperty =
            BindableProperty.Create(nameof(RightActionButtonIcon), typeof(string), typeof(MainAppTabbedPage));

        public static readonly BindableProperty RightActionIconColourProperty =
            BindableProperty.Create(nameof(RightActionIconColour), typeof(Color), typeof(MainAppTabbedPage));

        /// <summary>
        /// BorderColour, BorderThickness and ButtonShadowColour are single page-wide values rather
        /// than one per button.
        /// </summary>
        public static readonly BindableProperty BorderColourProperty =
            BindableProperty.Create(nameof(BorderColour), typeof(Color), typeof(MainAppTabbedPage));

        /// <summary>
        /// The only property created with an explicit default: BorderThickness reads 1 until set,
        /// while the colour and string properties start at their type's default.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(MainAppTabbedPage), 1);

        public static readonly BindableProperty ButtonShadowColourProperty =
            BindableProperty.Create(nameof(ButtonShadowColour), typeof(Color), typeof(MainAppTabbedPage));

        /// <summary>
        /// Font family names are kept as plain strings, with no check here that such a font is
        /// present.
        /// </summary>
        public static readonly BindableProperty IconFontFamilyProperty =
            BindableProperty.Create(nameof(IconFontFamily), typeof(string), typeof(MainAppTabbedPage));

        public static readonly BindableProperty TitleFontFamilyProperty =
            BindableProperty.Create(nameof(TitleFontFamily), typeof(string), typeof(MainAppTabbedPage));

        /// <summary>
        /// Like every wrapper below, this getter and setter only forward to GetValue and SetValue;
        /// bindings and styles set the value through the property system without calling the
        /// setter, so change handling belongs in a propertyChanged callback on the
        /// BindableProperty, not in the setter.
        /// </summary>
        public bool ShowCenterButton
        {
            // The cast unboxes the stored value, which the property system keeps as a bool because
            // the property was registered with typeof(bool).
            get => (bool)GetValue(ShowCenterButtonProperty);
            set => SetValue(ShowCenterButtonProperty, value);
        }

        public bool ShowLeftActionButton
        {
            get => (bool)GetValue(ShowLeftActionButtonProperty);
            set => SetValue(ShowLeftActionButtonProperty, value);
        }

        public bool ShowMiddleActionButton
        {
            get => (bool)GetValue(ShowMiddleActionButtonProperty);
            set => SetValue(ShowMiddleActionButtonProperty, value);
        }

        public bool ShowRightActionButton
        {
            get => (bool)GetValue(ShowRightActionButtonProperty);
            set => SetValue(ShowRightActionButtonProperty, value);
        }

        /// <summary>
        /// ICommand is a reference type, so this returns null until a command is bound or set.
        /// </summary>
        public ICommand ActionButtonCommand
        {
            get => (ICommand)GetValue(ActionButtonCommandProperty);
            set => SetValue(ActionButtonCommandProperty, value);
        }

        /// <summary>
        /// Null until set; SetValue raises a property change only when the new item differs from
        /// the current one, so assigning the same instance again signals nothing.
        /// </summary>
        public AppActionButtonItem LeftActionButtonItem
        {
            get => (AppActionButtonItem)GetValue(LeftActionButtonItemProperty);
            set => SetValue(LeftActionButtonItemProperty, value);
        }

        public AppActionButtonItem MiddleActionButtonItem
        {
            get => (AppActionButtonItem)GetValue(MiddleActionButtonItemProperty);
            set => SetValue(MiddleActionButtonItemProperty, value);
        }

        public AppActionButtonItem RightActionButtonItem
        {
            get => (AppActionButtonItem)GetValue(RightActionButtonItemProperty);
            set => SetValue(RightActionButtonItemProperty, value);
        }

        public Color CenterButtonColour
        {
            get => (Color)GetValue(CenterButtonColourProperty);
            set => SetValue(CenterButtonColourProperty, value);
        }

        /// <summary>
        /// Icon properties hold text, not images; what the text stands for is left to whatever
        /// draws the button.
        /// </summary>
        public string CenterButtonIcon
        {
            get => (string)GetValue(CenterButtonIconProperty);
            set => SetValue(CenterButtonIconProperty, value);
        }

        public Color CenterIconColour
        {
            get => (Color)GetValue(CenterIconColourProperty);
            set => SetValue(CenterIconColourProperty, value);
        }

        public Color LeftActionButtonColour
        {
            get => (Color)GetValue(LeftActionButtonColourProperty);
            set => SetValue(LeftActionButtonColourProperty, value);
        }

        public string LeftActionButtonIcon
        {
            get => (string)GetValue(LeftActionButtonIconProperty);
            set => SetValue(LeftActionButtonIconProperty, value);
        }

        public Color LeftActionIconColour
        {
            get => (Color)GetValue(LeftActionIconColourProperty);
            set => SetValue(LeftActionIconColourProperty, value);
        }

        public Color MiddleActionButtonColour
        {
            get => (Color)GetValue(MiddleActionButtonColourProperty);
            set => SetValue(MiddleActionButtonColourProperty, value);
        }

        public string MiddleActionButtonIcon
        {
            get => (string)GetValue(MiddleActionButtonIconProperty);
            set => SetValue(MiddleActionButtonIconProperty, value);
        }

        public Color MiddleActionIconColour
        {
            get => (Color)GetValue(MiddleActionIconColourProperty);
            set => SetValue(MiddleActionIconColourProperty, value);
        }

        public Color RightActionButtonColour
        {
            get => (Color)GetValue(RightActionButtonColourProperty);
            set => SetValue(RightActionButtonColourProperty, value);
        }

        public string RightActionButtonIcon
        {
            get => (string)GetValue(RightActionButtonIconProperty);
            set => SetValue(RightActionButtonIconProperty, value);
        }

        public Color RightActionIconColour
        {
            get => (Color)GetValue(RightActionIconColourProperty);
            set => SetValue(RightActionIconColourProperty, value);
        }

        public Color BorderColour
        {
            get => (Color)GetValue(BorderColourProperty);
            set => SetValue(BorderColourProperty, value);
        }

        /// <summary>
        /// A whole number; it reads 1 until a binding, a style or this setter changes it.
        /// </summary>
        public int BorderThickness
        {
            get => (int)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public Color ButtonShadowColour
        {
            get => (Color)GetValue(ButtonShadowColourProperty);
            set => SetValue(ButtonShadowColourProperty, value);
        }

        public string IconFontFamily
        {
            get => (string)GetValue(IconFontFamilyProperty);
            set => SetValue(IconFontFamilyProperty, value);
        }

        /// <summary>
        /// Kept apart from IconFontFamily, so titles and icons can use different fonts.
        /// </summary>
        public string TitleFontFamily
        {
            get => (string)GetValue(TitleFontFamilyProperty);
            set => SetValue(TitleFontFamilyProperty, value);
        }

        /// <summary>
        /// Runs on every appearance of the page, such as on return from a pushed page, and nothing
        /// here limits the view model call to the first one; a binding context that is null or not
        /// a ValdaDorViewModelBase skips the call.
        /// </summary>
        protected override void OnAppearing()
        {
            // As the page bases do: the view model sets up the tabs once the page first shows.
            (BindingContext as ValdaDor.Mobile.Platform.Base.ViewModel.ValdaDorViewModelBase)?.InvokedOnViewCreatedEvent();
            // The base class runs only after the view model call has returned, so anything it
            // reads from the page already reflects what the view model set.
            base.OnAppearing();
        }
    }
}
