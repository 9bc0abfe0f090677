// Stands in for the chart of Syncfusion.SfChart.XForms. Nothing is drawn: each data point of each
// series shows as a label with its x value (XBindingPath), and tapping it selects that point, as a
// tap on a doughnut slice does (SelectedDataPointIndex). Legend, colours, markers and tooltips are
// kept as set.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public enum LegendPlacement { Top, Bottom }

    public enum ChartLegendOverflowMode { Wrap, Scroll }

    public enum ConnectorLineType { Line, Bezier }

    public enum CircularSeriesDataMarkerPosition { Inside, Outside }

    public enum ChartLegendIcon { Circle, Rectangle }

    public enum ChartColorPalette { Metro, Custom }

    public struct ChartCornerRadius
    {
        public ChartCornerRadius(double radius) => Radius = radius;

        public double Radius { get; }
    }

    public class ChartBehavior : BindableObject
    {
    }

    public class ChartTooltipBehavior : ChartBehavior
    {
        public double Duration { get; set; }
    }

    public class ChartLegend : BindableObject
    {
        public Thickness Margin { get; set; }
        public Color BackgroundColor { get; set; }
        public ChartCornerRadius CornerRadius { get; set; }
        public LegendPlacement DockPosition { get; set; }
        public ChartLegendOverflowMode OverflowMode { get; set; }
        public Color StrokeColor { get; set; }
        public double StrokeWidth { get; set; }
    }

    public class ConnectorLineStyle
    {
        public Color StrokeColor { get; set; }
        public double StrokeWidth { get; set; }
    }

    public class ChartDataMarker
    {
        public bool ShowLabel { get; set; }
        public ConnectorLineStyle ConnectorLineStyle { get; set; }
    }

    public class ChartColorModel
    {
        public IList<Color> CustomBrushes { get; set; }
        public ChartColorPalette Palette { get; set; }
    }

    public abstract class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries),
                propertyChanged: (b, o, n) => ((ChartSeries)b).itemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty SelectedDataPointIndexProperty =
            BindableProperty.Create(nameof(SelectedDataPointIndex), typeof(int), typeof(ChartSeries), -1, BindingMode.TwoWay);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedDataPointIndex { get => (int)GetValue(SelectedDataPointIndexProperty); set => SetValue(SelectedDataPointIndexProperty, value); }
        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public bool EnableAnimation { get; set; }
        public bool EnableDataPointSelection { get; set; }
        public bool EnableTooltip { get; set; }
        public DataTemplate TooltipTemplate { get; set; }
        public ChartDataMarker DataMarker { get; set; }
        public ChartColorModel ColorModel { get; set; }
        public Color SelectedDataPointColor { get; set; }
        public Color StrokeColor { get; set; }
        public double StrokeWidth { get; set; }
        public ChartLegendIcon LegendIcon { get; set; }

        internal event System.EventHandler PointsChanged;

        private void itemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= onCollectionChanged;
            if (newItems is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += onCollectionChanged;
            PointsChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void onCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => PointsChanged?.Invoke(this, System.EventArgs.Empty);
    }

    public class DoughnutSeries : ChartSeries
    {
        public ConnectorLineType ConnectorLineType { get; set; }
        public CircularSeriesDataMarkerPosition DataMarkerPosition { get; set; }
        public double DoughnutCoefficient { get; set; }
        public bool EnableSmartLabels { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public bool ExplodeOnTouch { get; set; }
    }

    public class SfChart : ContentView
    {
        private readonly StackLayout _points = new StackLayout();

        public SfChart()
        {
            Content = _points;
            Series.CollectionChanged += (s, e) =>
            {
                foreach (var series in e.NewItems?.OfType<ChartSeries>() ?? Enumerable.Empty<ChartSeries>())
                {
                    SetInheritedBindingContext(series, BindingContext);
                    series.PointsChanged += (o, a) => rebuild();
                }
                rebuild();
            };
        }

        public Thickness ChartPadding { get; set; }
        public ChartLegend Legend { get; set; }
        public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();
        public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();

        /// <summary>
        /// Never raised in this stub, as no legend is shown; the Syncfusion chart raises it when a
        /// legend item is tapped.
        /// </summary>
        public event System.EventHandler<ChartLegendItemClickedEventArgs> LegendItemClicked;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var series in Series)
                SetInheritedBindingContext(series, BindingContext);
        }

        private void rebuild()
        {
            _points.Children.Clear();
            foreach (var series in Series)
            {
                var index = 0;
                foreach (var point in series.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                {
                    var label = new Label { BindingContext = point };
                    label.SetBinding(Label.TextProperty, series.XBindingPath ?? ".");
                    var pointIndex = index++;
                    var tap = new TapGestureRecognizer();
                    // A tap selects the point even when EnableDataPointSelection is false, whereas
                    // the Syncfusion chart only selects data points when that flag is set.
                    tap.Tapped += (s, e) => series.SelectedDataPointIndex = pointIndex;
                    label.GestureRecognizers.Add(tap);
                    _points.Children.Add(label);
                }
            }
        }
    }
}
