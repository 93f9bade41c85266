// Stand-in for Microsoft.Maps.MapControl.WPF (the Bing Maps WPF control), which NuGet does not
// serve here. It draws no map tiles: it keeps the view it is set to (centre, zoom level, heading)
// and converts between screen points and locations with the Web Mercator projection the real
// control uses, so positions and the visible area work out as they would.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Microsoft.Maps.MapControl.WPF
{
    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public override string ToString()
        {
            return Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ","
                + Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class LocationRect
    {
        public LocationRect()
        {
        }

        public LocationRect(double north, double west, double south, double east)
        {
            North = north;
            West = west;
            South = south;
            East = east;
        }

        public double North { get; set; }

        public double West { get; set; }

        public double South { get; set; }

        public double East { get; set; }

        public Location Center
        {
            get { return new Location((North + South) / 2, (West + East) / 2); }
        }
    }

    public class MapEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    /// <summary>A layer that places each child at its attached Position on the map it is in.</summary>
    public class MapLayer : Panel
    {
        public static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached(
            "Position", typeof(Location), typeof(MapLayer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static void SetPosition(DependencyObject element, Location position)
        {
            element.SetValue(PositionProperty, position);
        }

        public static Location GetPosition(DependencyObject element)
        {
            return (Location)element.GetValue(PositionProperty);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var infinite = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (UIElement child in InternalChildren) child.Measure(infinite);
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var map = FindMap();
            foreach (UIElement child in InternalChildren)
            {
                var position = GetPosition(child);
                var point = map != null && position != null ? map.LocationToViewportPoint(position) : new Point(0, 0);
                child.Arrange(new Rect(point, child.DesiredSize));
            }
            return finalSize;
        }

        private Map FindMap()
        {
            DependencyObject parent = this;
            while (parent != null && !(parent is Map)) parent = VisualTreeHelper.GetParent(parent);
            return parent as Map;
        }
    }

    [ContentProperty("Children")]
    public class Map : Control
    {
        private const double TileSize = 256;
        private const double MaxLatitude = 85.05112878;

        private readonly MapLayer _rootLayer = new MapLayer();
        private Location _center = new Location();

        public Map()
        {
            AddVisualChild(_rootLayer);
            ClipToBounds = true;
        }

        /// <summary>Not raised: with no animation the view changes at once, inside SetView.</summary>
        public event EventHandler<MapEventArgs> ViewChangeStart;

        /// <summary>Not raised, as ViewChangeStart.</summary>
        public event EventHandler<MapEventArgs> ViewChangeEnd;

        public UIElementCollection Children
        {
            get { return _rootLayer.Children; }
        }

        /// <summary>
        /// ZoomLevel and Heading can be changed here only through SetView, and the centre can't be
        /// read back at all. In the Bing Maps WPF control, ZoomLevel, Heading and Center are public
        /// dependency properties that can be set and bound directly.
        /// </summary>
        public double ZoomLevel { get; private set; } = 1;

        public double Heading { get; private set; }

        /// <summary>The area the control's current size shows around the centre.</summary>
        public LocationRect BoundingRectangle
        {
            get
            {
                var northWest = ViewportPointToLocation(new Point(0, 0));
                var southEast = ViewportPointToLocation(new Point(ActualWidth, ActualHeight));
                return new LocationRect(northWest.Latitude, northWest.Longitude, southEast.Latitude, southEast.Longitude);
            }
        }

        public void SetView(Location center)
        {
            SetView(center, ZoomLevel);
        }

        public void SetView(Location center, double zoomLevel)
        {
            if (center == null) throw new ArgumentNullException("center");
            _center = new Location(Clip(center.Latitude, -MaxLatitude, MaxLatitude), center.Longitude);
            ZoomLevel = Clip(zoomLevel, 1, 21);
            _rootLayer.InvalidateArrange();
        }

        public void SetView(double zoomLevel, double heading)
        {
            Heading = heading;
            SetView(_center, zoomLevel);
        }

        /// <summary>Centres the rectangle at the largest zoom level that shows all of it.</summary>
        public void SetView(LocationRect boundingRectangle)
        {
            if (boundingRectangle == null) throw new ArgumentNullException("boundingRectangle");
            var width = Math.Abs(LongitudeToX(boundingRectangle.East, TileSize) - LongitudeToX(boundingRectangle.West, TileSize));
            var height = Math.Abs(LatitudeToY(boundingRectangle.South, TileSize) - LatitudeToY(boundingRectangle.North, TileSize));
            var zoomX = width > 0 && ActualWidth > 0 ? Math.Log(ActualWidth / width, 2) : 21;
            var zoomY = height > 0 && ActualHeight > 0 ? Math.Log(ActualHeight / height, 2) : 21;
            SetView(boundingRectangle.Center, Math.Min(zoomX, zoomY));
        }

        public Location ViewportPointToLocation(Point viewportPoint)
        {
            var scale = Scale(ZoomLevel);
            var x = LongitudeToX(_center.Longitude, scale) + viewportPoint.X - ActualWidth / 2;
            var y = LatitudeToY(_center.Latitude, scale) + viewportPoint.Y - ActualHeight / 2;
            var longitude = x / scale * 360 - 180;
            var n = Math.PI - 2 * Math.PI * y / scale;
            var latitude = 180 / Math.PI * Math.Atan(Math.Sinh(n));
            return new Location(latitude, longitude);
        }

        public Point LocationToViewportPoint(Location location)
        {
            var scale = Scale(ZoomLevel);
            return new Point(
                LongitudeToX(location.Longitude, scale) - LongitudeToX(_center.Longitude, scale) + ActualWidth / 2,
                LatitudeToY(location.Latitude, scale) - LatitudeToY(_center.Latitude, scale) + ActualHeight / 2);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0) throw new ArgumentOutOfRangeException("index");
            return _rootLayer;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _rootLayer.Measure(constraint);
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _rootLayer.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        /// <summary>Width of the whole world in pixels at a zoom level (256 at level 0).</summary>
        private static double Scale(double zoomLevel)
        {
            return TileSize * Math.Pow(2, zoomLevel);
        }

        private static double LongitudeToX(double longitude, double scale)
        {
            return (longitude + 180) / 360 * scale;
        }

        private static double LatitudeToY(double latitude, double scale)
        {
            var sin = Math.Sin(Clip(latitude, -MaxLatitude, MaxLatitude) * Math.PI / 180);
            return (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * scale;
        }

        private static double Clip(double value, double min, double max)
        {
            return Math.Min(Math.Max(value, min), max);
        }
    }
}
