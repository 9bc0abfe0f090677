// Stands in for the pull-to-refresh of Syncfusion.SfPullToRefresh.XForms: a ContentView around
// the pullable content that keeps the refreshing state and commands the pages bind. A pull is
// made by Refresh(), as no finger pulls here.
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfPullToRefresh.XForms
{
    public enum TransitionType
    {
        Push,
        SlideOnTop
    }

    [ContentProperty(nameof(PullableContent))]
    public class SfPullToRefresh : ContentView
    {
        public static readonly BindableProperty PullableContentProperty =
            BindableProperty.Create(nameof(PullableContent), typeof(View), typeof(SfPullToRefresh),
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b).Content = (View)n);
        public static readonly BindableProperty IsRefreshingProperty =
            BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty =
            BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(SfPullToRefresh));
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfPullToRefresh));
        /// <summary>
        /// From here down, the indicator, pull and transition settings are only stored with their
        /// defaults; nothing here reads them, as no indicator is drawn and no pull gesture is
        /// tracked.
        /// </summary>
        public static readonly BindableProperty ProgressBackgroundColorProperty =
            BindableProperty.Create(nameof(ProgressBackgroundColor), typeof(Color), typeof(SfPullToRefresh), Color.Default);
        public static readonly BindableProperty ProgressStrokeThicknessProperty =
            BindableProperty.Create(nameof(ProgressStrokeThickness), typeof(double), typeof(SfPullToRefresh), 3d);
        public static readonly BindableProperty PullingThresholdProperty =
            BindableProperty.Create(nameof(PullingThreshold), typeof(double), typeof(SfPullToRefresh), 100d);
        public static readonly BindableProperty RefreshContentHeightProperty =
            BindableProperty.Create(nameof(RefreshContentHeight), typeof(double), typeof(SfPullToRefresh), 50d);
        public static readonly BindableProperty RefreshContentWidthProperty =
            BindableProperty.Create(nameof(RefreshContentWidth), typeof(double), typeof(SfPullToRefresh), 50d);
        public static readonly BindableProperty TransitionDurationProperty =
            BindableProperty.Create(nameof(TransitionDuration), typeof(double), typeof(SfPullToRefresh), 200d);
        public static readonly BindableProperty TransitionModeProperty =
            BindableProperty.Create(nameof(TransitionMode), typeof(TransitionType), typeof(SfPullToRefresh), TransitionType.SlideOnTop);

        public View PullableContent { get => (View)GetValue(PullableContentProperty); set => SetValue(PullableContentProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }

        /// <summary>A second command some pages bind; it runs with the refresh command.</summary>
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public Color ProgressBackgroundColor { get => (Color)GetValue(ProgressBackgroundColorProperty); set => SetValue(ProgressBackgroundColorProperty, value); }
        public double ProgressStrokeThickness { get => (double)GetValue(ProgressStrokeThicknessProperty); set => SetValue(ProgressStrokeThicknessProperty, value); }
        public double PullingThreshold { get => (double)GetValue(PullingThresholdProperty); set => SetValue(PullingThresholdProperty, value); }
        public double RefreshContentHeight { get => (double)GetValue(RefreshContentHeightProperty); set => SetValue(RefreshContentHeightProperty, value); }
        public double RefreshContentWidth { get => (double)GetValue(RefreshContentWidthProperty); set => SetValue(RefreshContentWidthProperty, value); }
        public double TransitionDuration { get => (double)GetValue(TransitionDurationProperty); set => SetValue(TransitionDurationProperty, value); }
        public TransitionType TransitionMode { get => (TransitionType)GetValue(TransitionModeProperty); set => SetValue(TransitionModeProperty, value); }

        /// <summary>
        /// Does what a completed pull does: marks the view refreshing and runs the commands. The
        /// bound view model ends the refresh by setting IsRefreshing back to false.
        /// </summary>
        public void Refresh()
        {
            if (IsRefreshing)
                return;
            IsRefreshing = true;
            foreach (var command in new[] { RefreshCommand, Command })
                if (command != null && command.CanExecute(null))
                    command.Execute(null);
        }
    }
}
