// Stand-in for Prism (Prism.Forms), written from this app's calls: how a dialog view sits on the
// page that shows it, as the dialog XAML sets it.
using Xamarin.Forms;

namespace Prism.Services.Dialogs
{
    public static class DialogLayout
    {
        /// <summary>A tap beside the dialog closes it (when its view model allows).</summary>
        public static readonly BindableProperty CloseOnBackgroundTappedProperty =
            BindableProperty.CreateAttached("CloseOnBackgroundTapped", typeof(bool), typeof(DialogLayout), false);

        /// <summary>Share of the page's width the dialog takes; unset, it takes what it needs.</summary>
        public static readonly BindableProperty RelativeWidthRequestProperty =
            BindableProperty.CreateAttached("RelativeWidthRequest", typeof(double), typeof(DialogLayout), 1d);

        /// <summary>Share of the page's height the dialog takes; unset, it takes what it needs.</summary>
        public static readonly BindableProperty RelativeHeightRequestProperty =
            BindableProperty.CreateAttached("RelativeHeightRequest", typeof(double), typeof(DialogLayout), 1d);

        /// <summary>A dimmed mask covers the page behind the dialog.</summary>
        public static readonly BindableProperty UseMaskProperty =
            BindableProperty.CreateAttached("UseMask", typeof(bool), typeof(DialogLayout), true);

        public static bool GetCloseOnBackgroundTapped(BindableObject view) => (bool)view.GetValue(CloseOnBackgroundTappedProperty);

        public static void SetCloseOnBackgroundTapped(BindableObject view, bool value) => view.SetValue(CloseOnBackgroundTappedProperty, value);

        public static double GetRelativeWidthRequest(BindableObject view) => (double)view.GetValue(RelativeWidthRequestProperty);

        public static void SetRelativeWidthRequest(BindableObject view, double value) => view.SetValue(RelativeWidthRequestProperty, value);

        public static double GetRelativeHeightRequest(BindableObject view) => (double)view.GetValue(RelativeHeightRequestProperty);

        public static void SetRelativeHeightRequest(BindableObject view, double value) => view.SetValue(RelativeHeightRequestProperty, value);

        public static bool GetUseMask(BindableObject view) => (bool)view.GetValue(UseMaskProperty);

        public static void SetUseMask(BindableObject view, bool value) => view.SetValue(UseMaskProperty, value);
    }
}
