// Stand-in for AChartEngine: the dataset and renderers keep what the app sets; the chart view
// holds them (no drawing here).
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using AChartEngine.Model;
using AChartEngine.Renderer;

namespace AChartEngine
{
    public static class ChartFactory
    {
        public static GraphicalView GetLineChartView(Context context, XYMultipleSeriesDataset dataset, XYMultipleSeriesRenderer renderer) => new GraphicalView(context, dataset, renderer);
    }

    public class GraphicalView : Android.Views.View
    {
        public GraphicalView(Context context, XYMultipleSeriesDataset dataset, XYMultipleSeriesRenderer renderer) : base(context) { Dataset = dataset; Renderer = renderer; }
        public XYMultipleSeriesDataset Dataset { get; }
        public XYMultipleSeriesRenderer Renderer { get; }
        public void Repaint() { }
    }
}

namespace AChartEngine.Model
{
    public class XYSeries : Java.Lang.Object
    {
        readonly List<(double x, double y)> points = new List<(double, double)>();
        public XYSeries(string title) { Title = title; }
        public string Title { get; set; }
        public void Add(double x, double y) => points.Add((x, y));
        public void Clear() => points.Clear();
        public int ItemCount => points.Count;
        public double GetX(int index) => points[index].x;
        public double GetY(int index) => points[index].y;
        public double MaxY => points.Count == 0 ? double.MinValue : points.Max(p => p.y);
        public double MinY => points.Count == 0 ? double.MaxValue : points.Min(p => p.y);
        public double MaxX => points.Count == 0 ? double.MinValue : points.Max(p => p.x);
        public double MinX => points.Count == 0 ? double.MaxValue : points.Min(p => p.x);
    }

    public class XYMultipleSeriesDataset : Java.Lang.Object
    {
        readonly List<XYSeries> series = new List<XYSeries>();
        public void AddSeries(XYSeries s) => series.Add(s);
        public void RemoveSeries(XYSeries s) => series.Remove(s);
        public XYSeries GetSeriesAt(int index) => series[index];
        public int SeriesCount => series.Count;
    }
}

namespace AChartEngine.Renderer
{
    public class SimpleSeriesRenderer : Java.Lang.Object
    {
        public int Color { get; set; } = unchecked((int)0xFF0000FF);
        public bool DisplayChartValues { get; set; }
        public float ChartValuesTextSize { get; set; } = 10;
        public Paint.Align ChartValuesTextAlign { get; set; } = Paint.Align.Center;
        public Java.Text.NumberFormat ChartValuesFormat { get; set; }
    }

    public class XYSeriesRenderer : SimpleSeriesRenderer
    {
        readonly List<FillOutsideLine> fills = new List<FillOutsideLine>();
        public float LineWidth { get; set; } = 1;
        public bool FillPoints { get; set; }
        public void AddFillOutsideLine(FillOutsideLine fill) => fills.Add(fill);
        public FillOutsideLine[] GetFillOutsideLine() => fills.ToArray();

        public class FillOutsideLine : Java.Lang.Object
        {
            public FillOutsideLine(FillOutsideLineBehaviorType type) { Type = type; }
            public FillOutsideLineBehaviorType Type { get; }
            public int Color { get; set; } = unchecked((int)0x7D00C8C8);
            public enum FillOutsideLineBehaviorType { None = 0, BoundsAll = 1, BoundsBelow = 2, BoundsAbove = 3, Below = 4, Above = 5 }
        }
    }

    public class XYMultipleSeriesRenderer : Java.Lang.Object
    {
        readonly List<SimpleSeriesRenderer> renderers = new List<SimpleSeriesRenderer>();
        internal readonly SortedDictionary<double, string> XTextLabels = new SortedDictionary<double, string>();
        internal readonly SortedDictionary<double, string> YTextLabels = new SortedDictionary<double, string>();
        public void AddSeriesRenderer(SimpleSeriesRenderer renderer) => renderers.Add(renderer);
        public SimpleSeriesRenderer GetSeriesRendererAt(int index) => renderers[index];
        public int SeriesRendererCount => renderers.Count;
        public void AddXTextLabel(double x, string text) => XTextLabels[x] = text;
        public void AddYTextLabel(double y, string text) => YTextLabels[y] = text;
        public int XLabels { get; set; } = 5;
        public int YLabels { get; set; } = 5;
        public int LabelsColor { get; set; }
        public int XLabelsColor { get; set; }
        public float LabelsTextSize { get; set; } = 10;
        public int MarginsColor { get; set; }
        public int BackgroundColor { get; set; }
        public bool ApplyBackgroundColor { get; set; }
        public bool ZoomButtonsVisible { get; set; }
        public Java.Text.NumberFormat LabelFormat { get; set; }
        public double YAxisMax { get; private set; } = double.MaxValue;
        public int[] Margins { get; private set; } = { 20, 30, 10, 20 };
        public void SetYAxisMax(double max) => YAxisMax = max;
        /// <summary>The top of the Y axis of the given scale (this renderer draws one scale).</summary>
        public void SetYAxisMax(double max, int scale) => YAxisMax = max;
        public void SetMargins(int[] margins) => Margins = margins;
        public void SetYLabelsColor(int scale, int color) { }
        public void SetYLabelsAlign(Paint.Align align) { }
        public void SetZoomEnabled(bool x, bool y) { }
        public void SetPanEnabled(bool x, bool y) { }
    }
}
