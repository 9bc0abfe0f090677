// Stands in for the maps of Syncfusion.SfMaps.XForms: a view with its layers and zoom settings,
// an imagery layer with its markers and bounds, and the position and bounds types the view
// models compute. Zoom stays between MinZoom and MaxZoom. No map or tile is drawn or fetched.
using System.Collections;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfMaps.XForms
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    /// <summary>The box between a north-east and a south-west corner.</summary>
    public class LatLngBounds
    {
        public LatLngBounds()
        {
        }

        public LatLngBounds(Position northeast, Position southwest)
        {
            Northeast = northeast;
            Southwest = southwest;
        }

        public Position Northeast { get; set; }
        public Position Southwest { get; set; }
    }

    public enum DistanceType
    {
        KiloMeter
    }

    public abstract class MapLayer : BindableObject
    {
    }

    public class ImageryLayer : MapLayer
    {
        /// <summary>
        /// No markers are made from MarkerItemsSource and MarkerTemplate here; the Syncfusion layer
        /// shows one marker per item.
        /// </summary>
        public static readonly BindableProperty MarkerItemsSourceProperty =
            BindableProperty.Create(nameof(MarkerItemsSource), typeof(IEnumerable), typeof(ImageryLayer));
        public static readonly BindableProperty MarkerTemplateProperty =
            BindableProperty.Create(nameof(MarkerTemplate), typeof(DataTemplate), typeof(ImageryLayer));
        public static readonly BindableProperty LatLngBoundsProperty =
            BindableProperty.Create(nameof(LatLngBounds), typeof(LatLngBounds), typeof(ImageryLayer));
        /// <summary>
        /// No tiles are fetched in this stub, so this setting caches nothing.
        /// </summary>
        public static readonly BindableProperty CanCacheTilesProperty =
            BindableProperty.Create(nameof(CanCacheTiles), typeof(bool), typeof(ImageryLayer), false);
        public static readonly BindableProperty DistanceTypeProperty =
            BindableProperty.Create(nameof(DistanceType), typeof(DistanceType), typeof(ImageryLayer), DistanceType.KiloMeter);

        public IEnumerable MarkerItemsSource { get => (IEnumerable)GetValue(MarkerItemsSourceProperty); set => SetValue(MarkerItemsSourceProperty, value); }
        public DataTemplate MarkerTemplate { get => (DataTemplate)GetValue(MarkerTemplateProperty); set => SetValue(MarkerTemplateProperty, value); }

        /// <summary>The area the layer shows.</summary>
        public LatLngBounds LatLngBounds { get => (LatLngBounds)GetValue(LatLngBoundsProperty); set => SetValue(LatLngBoundsProperty, value); }
        public bool CanCacheTiles { get => (bool)GetValue(CanCacheTilesProperty); set => SetValue(CanCacheTilesProperty, value); }
        public DistanceType DistanceType { get => (DistanceType)GetValue(DistanceTypeProperty); set => SetValue(DistanceTypeProperty, value); }
    }

    public class SfMaps : View
    {
        public static readonly BindableProperty LayersProperty =
            BindableProperty.Create(nameof(Layers), typeof(ObservableCollection<MapLayer>), typeof(SfMaps),
                defaultValueCreator: b => new ObservableCollection<MapLayer>(),
                propertyChanged: (b, o, n) => ((SfMaps)b).layersChanged((ObservableCollection<MapLayer>)o, (ObservableCollection<MapLayer>)n));
        public static readonly BindableProperty EnableZoomingProperty =
            BindableProperty.Create(nameof(EnableZooming), typeof(bool), typeof(SfMaps), true);
        public static readonly BindableProperty MinZoomProperty =
            BindableProperty.Create(nameof(MinZoom), typeof(double), typeof(SfMaps), 1d);
        public static readonly BindableProperty MaxZoomProperty =
            BindableProperty.Create(nameof(MaxZoom), typeof(double), typeof(SfMaps), 20d);
        public static readonly BindableProperty ZoomLevelProperty =
            BindableProperty.Create(nameof(ZoomLevel), typeof(double), typeof(SfMaps), 1d, BindingMode.TwoWay,
                coerceValue: (b, v) => ((SfMaps)b).clampZoom((double)v));

        public SfMaps()
        {
            Layers.CollectionChanged += onLayersChanged;
        }

        public ObservableCollection<MapLayer> Layers { get => (ObservableCollection<MapLayer>)GetValue(LayersProperty); set => SetValue(LayersProperty, value); }
        public bool EnableZooming { get => (bool)GetValue(EnableZoomingProperty); set => SetValue(EnableZoomingProperty, value); }
        public double MinZoom { get => (double)GetValue(MinZoomProperty); set => SetValue(MinZoomProperty, value); }
        public double MaxZoom { get => (double)GetValue(MaxZoomProperty); set => SetValue(MaxZoomProperty, value); }

        /// <summary>The zoom, kept between MinZoom and MaxZoom.</summary>
        public double ZoomLevel { get => (double)GetValue(ZoomLevelProperty); set => SetValue(ZoomLevelProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            shareBindingContext();
        }

        private double clampZoom(double zoom) => zoom < MinZoom ? MinZoom : zoom > MaxZoom ? MaxZoom : zoom;

        private void layersChanged(ObservableCollection<MapLayer> oldLayers, ObservableCollection<MapLayer> newLayers)
        {
            if (oldLayers != null)
                oldLayers.CollectionChanged -= onLayersChanged;
            if (newLayers != null)
                newLayers.CollectionChanged += onLayersChanged;
            shareBindingContext();
        }

        private void onLayersChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => shareBindingContext();

        private void shareBindingContext()
        {
            if (Layers == null) return;
            foreach (var layer in Layers)
                SetInheritedBindingContext(layer, BindingContext);
        }
    }

    /// <summary>The same map view under the name one page uses.</summary>
    public class SfMap : SfMaps
    {
    }
}
