// Stand-in for Google Play services maps (Android.Gms.Maps): the map keeps the shapes the app adds
// and its camera; there are no tiles here.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps.Model;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : IJavaObject { void OnMapReady(GoogleMap googleMap); }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;
        public const int MapTypeSatellite = 2;
        public const int MapTypeTerrain = 3;
        public const int MapTypeHybrid = 4;

        internal readonly List<Polygon> Polygons = new List<Polygon>();
        internal readonly List<Polyline> Polylines = new List<Polyline>();
        internal readonly List<Circle> Circles = new List<Circle>();
        internal readonly List<Marker> Markers = new List<Marker>();
        internal readonly List<GroundOverlay> Overlays = new List<GroundOverlay>();
        IOnCameraMoveListener moveListener;
        IOnCameraChangeListener changeListener;
        internal IOnPolygonClickListener PolygonClickListener;

        internal GoogleMap() { }
        public int MapType { get; set; } = MapTypeNormal;
        public UiSettings UiSettings { get; } = new UiSettings();
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2, 0, 0);
        public bool MyLocationEnabled { get; set; }
        public bool TrafficEnabled { get; set; }
        public float MaxZoomLevel => 21;
        public float MinZoomLevel => 2;

        public void MoveCamera(CameraUpdate update) { CameraPosition = update.Apply(CameraPosition); moveListener?.OnCameraMove(); changeListener?.OnCameraChange(CameraPosition); }
        public void AnimateCamera(CameraUpdate update) => MoveCamera(update);
        public Polygon AddPolygon(PolygonOptions options) { var p = new Polygon(this, options); Polygons.Add(p); return p; }
        public Polyline AddPolyline(PolylineOptions options) { var p = new Polyline(this, options); Polylines.Add(p); return p; }
        public Circle AddCircle(CircleOptions options) { var c = new Circle(this, options); Circles.Add(c); return c; }
        public Marker AddMarker(MarkerOptions options) { var m = new Marker(this, options); Markers.Add(m); return m; }
        public GroundOverlay AddGroundOverlay(GroundOverlayOptions options) { var g = new GroundOverlay(this, options); Overlays.Add(g); return g; }
        public void Clear() { Polygons.Clear(); Polylines.Clear(); Circles.Clear(); Markers.Clear(); Overlays.Clear(); }
        public void Snapshot(ISnapshotReadyCallback callback) => Device.Post(() => callback.OnSnapshotReady(Android.Graphics.Bitmap.CreateBitmap(800, 600, Android.Graphics.Bitmap.Config.Argb8888)));
        public void SetOnPolygonClickListener(IOnPolygonClickListener listener) => PolygonClickListener = listener;
        public void SetOnMapLoadedCallback(IOnMapLoadedCallback callback) => Device.Post(callback.OnMapLoaded);
        public void SetOnCameraMoveListener(IOnCameraMoveListener listener) => moveListener = listener;
        public void SetOnCameraChangeListener(IOnCameraChangeListener listener) => changeListener = listener;
        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) { }

        public interface IOnPolygonClickListener : IJavaObject { void OnPolygonClick(Polygon polygon); }
        public interface IOnCameraChangeListener : IJavaObject { void OnCameraChange(CameraPosition position); }
        public interface IOnCameraMoveListener : IJavaObject { void OnCameraMove(); }
        public interface IOnMapLoadedCallback : IJavaObject { void OnMapLoaded(); }
        public interface ISnapshotReadyCallback : IJavaObject { void OnSnapshotReady(Android.Graphics.Bitmap snapshot); }
        public interface IInfoWindowAdapter : IJavaObject
        {
            View GetInfoContents(Marker marker);
            View GetInfoWindow(Marker marker);
        }
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool CompassEnabled { get; set; } = true;
        public bool ZoomControlsEnabled { get; set; }
        public bool ZoomGesturesEnabled { get; set; } = true;
        public bool ScrollGesturesEnabled { get; set; } = true;
        public bool RotateGesturesEnabled { get; set; } = true;
        public bool TiltGesturesEnabled { get; set; } = true;
        public bool MapToolbarEnabled { get; set; } = true;
        public bool MyLocationButtonEnabled { get; set; } = true;
        public void SetAllGesturesEnabled(bool enabled) { ZoomGesturesEnabled = ScrollGesturesEnabled = RotateGesturesEnabled = TiltGesturesEnabled = enabled; }
    }

    public sealed class GoogleMapOptions : Java.Lang.Object
    {
        public bool ZoomGesturesEnabled { get; private set; } = true;
        public int MapTypeValue { get; private set; } = GoogleMap.MapTypeNormal;
        public GoogleMapOptions InvokeZoomGesturesEnabled(bool enabled) { ZoomGesturesEnabled = enabled; return this; }
        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeCompassEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeMapType(int mapType) { MapTypeValue = mapType; return this; }
        public GoogleMapOptions InvokeCamera(CameraPosition camera) => this;
        public GoogleMapOptions InvokeRotateGesturesEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeScrollGesturesEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeTiltGesturesEnabled(bool enabled) => this;
        public GoogleMapOptions InvokeLiteMode(bool enabled) => this;
        public GoogleMapOptions InvokeMapToolbarEnabled(bool enabled) => this;
    }

    /// <summary>A platform fragment showing a map (an empty view here).</summary>
    public class MapFragment : Android.App.Fragment
    {
        GoogleMap map;
        GoogleMapOptions options;
        public static MapFragment NewInstance() => new MapFragment();
        public static MapFragment NewInstance(GoogleMapOptions options) => new MapFragment { options = options };
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => new Android.Widget.FrameLayout(Activity);
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            Device.Post(() =>
            {
                if (map == null)
                {
                    map = new GoogleMap();
                    if (options != null) { map.UiSettings.ZoomGesturesEnabled = options.ZoomGesturesEnabled; map.MapType = options.MapTypeValue; }
                }
                callback.OnMapReady(map);
            });
        }
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal Func<CameraPosition, CameraPosition> Apply;
        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply) { Apply = apply; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate(c => new CameraPosition(latLng, c.Zoom, c.Tilt, c.Bearing));
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(c => new CameraPosition(latLng, zoom, c.Tilt, c.Bearing));
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(c => new CameraPosition(bounds.Center, ZoomFor(bounds), c.Tilt, c.Bearing));
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int width, int height, int padding) => NewLatLngBounds(bounds, padding);
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(c => cameraPosition);
        public static CameraUpdate ZoomTo(float zoom) => new CameraUpdate(c => new CameraPosition(c.Target, zoom, c.Tilt, c.Bearing));
        public static CameraUpdate ZoomIn() => new CameraUpdate(c => new CameraPosition(c.Target, c.Zoom + 1, c.Tilt, c.Bearing));
        public static CameraUpdate ZoomOut() => new CameraUpdate(c => new CameraPosition(c.Target, c.Zoom - 1, c.Tilt, c.Bearing));

        // the zoom at which the bounds fill a 800 px wide view (256 px tiles)
        static float ZoomFor(LatLngBounds b)
        {
            double span = Math.Max(b.Northeast.Longitude - b.Southwest.Longitude, b.Northeast.Latitude - b.Southwest.Latitude);
            if (span <= 0) return 21;
            return (float)Math.Max(2, Math.Min(21, Math.Log(800.0 * 360 / (256 * span), 2)));
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override bool Equals(object obj) => obj is LatLng o && o.Latitude == Latitude && o.Longitude == Longitude;
        public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode();
        public override string ToString() => "lat/lng: (" + Latitude + "," + Longitude + ")";
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);
        public bool Contains(LatLng point) => point.Latitude >= Southwest.Latitude && point.Latitude <= Northeast.Latitude && point.Longitude >= Southwest.Longitude && point.Longitude <= Northeast.Longitude;
        public LatLngBounds Including(LatLng point) => new Builder().Include(Southwest).Include(Northeast).Include(point).Build();

        public sealed class Builder : Java.Lang.Object
        {
            double south = double.MaxValue, west = double.MaxValue, north = double.MinValue, east = double.MinValue;
            public Builder Include(LatLng point)
            {
                south = Math.Min(south, point.Latitude); north = Math.Max(north, point.Latitude);
                west = Math.Min(west, point.Longitude); east = Math.Max(east, point.Longitude);
                return this;
            }
            public LatLngBounds Build()
            {
                if (south == double.MaxValue) throw new Java.Lang.IllegalStateException("no included points");
                return new LatLngBounds(new LatLng(south, west), new LatLng(north, east));
            }
        }
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing) { Target = target; Zoom = zoom; Tilt = tilt; Bearing = bearing; }
        public LatLng Target { get; }
        public float Zoom { get; }
        public float Tilt { get; }
        public float Bearing { get; }
        public static CameraPosition FromLatLngZoom(LatLng target, float zoom) => new CameraPosition(target, zoom, 0, 0);
    }

    public sealed class PolygonOptions : Java.Lang.Object
    {
        internal readonly List<LatLng> PointList = new List<LatLng>();
        internal readonly List<IList<LatLng>> HoleList = new List<IList<LatLng>>();
        public int FillColor { get; private set; }
        public int StrokeColor { get; private set; } = unchecked((int)0xFF000000);
        public float StrokeWidth { get; private set; } = 10;
        public float ZIndex { get; private set; }
        internal bool IsGeodesic, IsClickable, IsVisible = true;
        public PolygonOptions Geodesic(bool geodesic) { IsGeodesic = geodesic; return this; }
        public PolygonOptions Clickable(bool clickable) { IsClickable = clickable; return this; }
        public PolygonOptions Visible(bool visible) { IsVisible = visible; return this; }
        public PolygonOptions Add(LatLng point) { PointList.Add(point); return this; }
        public PolygonOptions Add(params LatLng[] points) { PointList.AddRange(points); return this; }
        public PolygonOptions AddAll(IEnumerable<LatLng> points) { PointList.AddRange(points); return this; }
        public PolygonOptions AddHole(IEnumerable<LatLng> points) { HoleList.Add(points.ToList()); return this; }
        public PolygonOptions InvokeFillColor(int color) { FillColor = color; return this; }
        public PolygonOptions InvokeStrokeColor(int color) { StrokeColor = color; return this; }
        public PolygonOptions InvokeStrokeWidth(float width) { StrokeWidth = width; return this; }
        public PolygonOptions InvokeZIndex(float zIndex) { ZIndex = zIndex; return this; }
        public PolygonOptions InvokeGeodesic(bool geodesic) => Geodesic(geodesic);
        public PolygonOptions InvokeClickable(bool clickable) => Clickable(clickable);
    }

    public sealed class Polygon : Java.Lang.Object
    {
        readonly Android.Gms.Maps.GoogleMap map;
        internal Polygon(Android.Gms.Maps.GoogleMap map, PolygonOptions o)
        {
            this.map = map;
            Points = o.PointList.ToList(); Holes = o.HoleList.ToList(); FillColor = o.FillColor; StrokeColor = o.StrokeColor;
            StrokeWidth = o.StrokeWidth; ZIndex = o.ZIndex; Geodesic = o.IsGeodesic; Clickable = o.IsClickable; Visible = o.IsVisible;
        }
        public string Id { get; } = "pg" + Guid.NewGuid().ToString("N").Substring(0, 6);
        public IList<LatLng> Points { get; set; }
        public IList<IList<LatLng>> Holes { get; set; }
        public int FillColor { get; set; }
        public int StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
        public float ZIndex { get; set; }
        public bool Geodesic { get; set; }
        public bool Clickable { get; set; }
        public bool Visible { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public void Remove() => map.Polygons.Remove(this);
    }

    public sealed class PolylineOptions : Java.Lang.Object
    {
        internal readonly List<LatLng> PointList = new List<LatLng>();
        public int Color { get; private set; } = unchecked((int)0xFF000000);
        public float Width { get; private set; } = 10;
        public PolylineOptions Add(LatLng point) { PointList.Add(point); return this; }
        public PolylineOptions Add(params LatLng[] points) { PointList.AddRange(points); return this; }
        public PolylineOptions AddAll(IEnumerable<LatLng> points) { PointList.AddRange(points); return this; }
        public PolylineOptions InvokeColor(int color) { Color = color; return this; }
        public PolylineOptions InvokeWidth(float width) { Width = width; return this; }
        public PolylineOptions InvokeZIndex(float zIndex) => this;
        public PolylineOptions Clickable(bool clickable) => this;
    }

    public sealed class Polyline : Java.Lang.Object
    {
        readonly Android.Gms.Maps.GoogleMap map;
        internal Polyline(Android.Gms.Maps.GoogleMap map, PolylineOptions o) { this.map = map; Points = o.PointList.ToList(); Color = o.Color; Width = o.Width; }
        public IList<LatLng> Points { get; set; }
        public int Color { get; set; }
        public float Width { get; set; }
        public bool Visible { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public void Remove() => map.Polylines.Remove(this);
    }

    public sealed class CircleOptions : Java.Lang.Object
    {
        internal LatLng CenterValue;
        internal double RadiusValue;
        internal int Fill, Stroke;
        internal float StrokeWidthValue = 10, ZIndexValue;
        public CircleOptions InvokeCenter(LatLng center) { CenterValue = center; return this; }
        public CircleOptions InvokeRadius(double radius) { RadiusValue = radius; return this; }
        public CircleOptions InvokeFillColor(int color) { Fill = color; return this; }
        public CircleOptions InvokeStrokeColor(int color) { Stroke = color; return this; }
        public CircleOptions InvokeStrokeWidth(float width) { StrokeWidthValue = width; return this; }
        public CircleOptions InvokeZIndex(float zIndex) { ZIndexValue = zIndex; return this; }
        public CircleOptions Clickable(bool clickable) => this;
    }

    public sealed class Circle : Java.Lang.Object
    {
        readonly Android.Gms.Maps.GoogleMap map;
        internal Circle(Android.Gms.Maps.GoogleMap map, CircleOptions o) { this.map = map; Center = o.CenterValue; Radius = o.RadiusValue; FillColor = o.Fill; StrokeColor = o.Stroke; StrokeWidth = o.StrokeWidthValue; ZIndex = o.ZIndexValue; }
        public LatLng Center { get; set; }
        public double Radius { get; set; }
        public int FillColor { get; set; }
        public int StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
        public float ZIndex { get; set; }
        public bool Visible { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public void Remove() => map.Circles.Remove(this);
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        internal LatLng PositionValue;
        internal string TitleValue, SnippetValue;
        public MarkerOptions SetPosition(LatLng position) { PositionValue = position; return this; }
        public MarkerOptions SetTitle(string title) { TitleValue = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { SnippetValue = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) => this;
        public MarkerOptions Anchor(float u, float v) => this;
        public MarkerOptions Draggable(bool draggable) => this;
    }

    public sealed class Marker : Java.Lang.Object
    {
        readonly Android.Gms.Maps.GoogleMap map;
        internal Marker(Android.Gms.Maps.GoogleMap map, MarkerOptions o) { this.map = map; Position = o.PositionValue; Title = o.TitleValue; Snippet = o.SnippetValue; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public bool Visible { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public void ShowInfoWindow() { }
        public void HideInfoWindow() { }
        public void Remove() => map.Markers.Remove(this);
    }

    public sealed class GroundOverlayOptions : Java.Lang.Object
    {
        internal BitmapDescriptor Image;
        internal LatLngBounds Bounds;
        internal float ZIndexValue, TransparencyValue;
        internal bool IsVisible = true, IsClickable;
        public GroundOverlayOptions Visible(bool visible) { IsVisible = visible; return this; }
        public GroundOverlayOptions Clickable(bool clickable) { IsClickable = clickable; return this; }
        public GroundOverlayOptions InvokeImage(BitmapDescriptor image) { Image = image; return this; }
        public GroundOverlayOptions PositionFromBounds(LatLngBounds bounds) { Bounds = bounds; return this; }
        public GroundOverlayOptions InvokeZIndex(float zIndex) { ZIndexValue = zIndex; return this; }
        public GroundOverlayOptions InvokeTransparency(float transparency) { TransparencyValue = transparency; return this; }
    }

    public sealed class GroundOverlay : Java.Lang.Object
    {
        readonly Android.Gms.Maps.GoogleMap map;
        internal GroundOverlay(Android.Gms.Maps.GoogleMap map, GroundOverlayOptions o) { this.map = map; Bounds = o.Bounds; ZIndex = o.ZIndexValue; Transparency = o.TransparencyValue; Visible = o.IsVisible; Clickable = o.IsClickable; }
        public LatLngBounds Bounds { get; set; }
        public float ZIndex { get; set; }
        public float Transparency { get; set; }
        public bool Visible { get; set; }
        public bool Clickable { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public void Remove() => map.Overlays.Remove(this);
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(Android.Graphics.Bitmap bitmap) { Bitmap = bitmap; }
        internal Android.Graphics.Bitmap Bitmap { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image) => new BitmapDescriptor(image);
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(null);
        public static BitmapDescriptor DefaultMarker() => new BitmapDescriptor(null);
        public static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor(null);
    }
}
