// Stands in for the button of Syncfusion.Buttons.XForms: a Xamarin.Forms Button that can also
// hold a view as its content, with the alignment, gradient and shadow settings the pages set.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : Button
    {
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(SfButton),
                propertyChanged: (b, o, n) => ((SfButton)b).adopt((View)o, (View)n));
        public static readonly BindableProperty BackgroundGradientProperty =
            BindableProperty.Create(nameof(BackgroundGradient), typeof(Brush), typeof(SfButton));
        public static readonly BindableProperty HasShadowProperty =
            BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(SfButton), false);
        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center);
        public static readonly BindableProperty VerticalTextAlignmentProperty =
            BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center);

        /// <summary>A view shown in place of the text; it binds against the button's BindingContext.</summary>
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public Brush BackgroundGradient { get => (Brush)GetValue(BackgroundGradientProperty); set => SetValue(BackgroundGradientProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Content != null)
                SetInheritedBindingContext(Content, BindingContext);
        }

        /// <summary>
        /// The content only gets the button as its parent and the button's binding context. A
        /// Xamarin.Forms Button lays out no child views, so the content is never shown, unlike in
        /// Syncfusion's button, which shows it in place of the text.
        /// </summary>
        private void adopt(View oldContent, View newContent)
        {
            if (oldContent != null)
                oldContent.Parent = null;
            if (newContent == null)
                return;
            newContent.Parent = this;
            SetInheritedBindingContext(newContent, BindingContext);
        }
    }
}
