// Stand-in for Microcharts: charts keep their entries and settings; ChartView holds the chart.
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum LineMode { None = 0, Spline = 1, Straight = 2 }
    public enum PointMode { None = 0, Circle = 1, Square = 2 }

    public class Entry
    {
        public Entry(float value) { Value = value; }
        public float Value { get; }
        public string Label { get; set; }
        public string ValueLabel { get; set; }
        public SKColor Color { get; set; } = SKColors.Black;
        public SKColor TextColor { get; set; } = SKColors.Gray;
        public SKColor ValueLabelColor { get; set; } = SKColors.Black;
    }

    public abstract class Chart
    {
        IEnumerable<Entry> entries = new List<Entry>();
        public IEnumerable<Entry> Entries { get => entries; set => entries = value ?? new List<Entry>(); }
        public float LabelTextSize { get; set; } = 16;
        public SKColor BackgroundColor { get; set; } = SKColors.White;
        public SKColor LabelColor { get; set; } = SKColors.Gray;
        public float Margin { get; set; } = 20;
        public bool IsAnimated { get; set; }
        float? minValue, maxValue;
        /// <summary>The lowest value shown: set, or else the lowest entry (at most 0).</summary>
        public float MinValue { get => minValue ?? Math.Min(0, Entries.Select(e => e.Value).DefaultIfEmpty(0).Min()); set => minValue = value; }
        /// <summary>The highest value shown: set, or else the highest entry (at least 0).</summary>
        public float MaxValue { get => maxValue ?? Math.Max(0, Entries.Select(e => e.Value).DefaultIfEmpty(0).Max()); set => maxValue = value; }
        public void Draw(SKCanvas canvas, int width, int height) => DrawContent(canvas, width, height);
        public abstract void DrawContent(SKCanvas canvas, int width, int height);
    }

    public class DonutChart : Chart
    {
        public float HoleRadius { get; set; } = 0.5f;
        public override void DrawContent(SKCanvas canvas, int width, int height) { }
    }

    public class RadialGaugeChart : Chart
    {
        public float LineSize { get; set; } = -1;
        public byte LineAreaAlpha { get; set; } = 52;
        public float StartAngle { get; set; } = -90;
        public override void DrawContent(SKCanvas canvas, int width, int height) { }
    }

    public class PointChart : Chart
    {
        public PointMode PointMode { get; set; } = PointMode.Circle;
        public float PointSize { get; set; } = 14;
        public byte PointAreaAlpha { get; set; }
        public Orientation LabelOrientation { get; set; }
        public Orientation ValueLabelOrientation { get; set; }
        public override void DrawContent(SKCanvas canvas, int width, int height) { }
    }

    public class LineChart : PointChart
    {
        public LineMode LineMode { get; set; } = LineMode.Spline;
        public float LineSize { get; set; } = 3;
        public byte LineAreaAlpha { get; set; } = 32;
    }

    public class BarChart : PointChart
    {
        public byte BarAreaAlpha { get; set; } = 32;
    }
}

namespace Microcharts.Droid
{
    public class ChartView : Android.Views.View
    {
        public ChartView(Android.Content.Context context) : base(context) { }
        public ChartView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public Chart Chart { get; set; }
    }
}
