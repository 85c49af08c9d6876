// Stand-in for the Microcharts and Microcharts.Forms packages (not served by any registry here):
// the chart types and members the app sets, and a view that holds its chart. Drawing a chart is a
// renderer's work and is not rebuilt: each chart keeps its entries for the screen to show.
using System.Collections.Generic;
using SkiaSharp;
using Xamarin.Forms;

namespace Microcharts
{
    public enum PointMode
    {
        None,
        Circle,
        Square,
    }

    public enum Orientation
    {
        Horizontal,
        Vertical,
    }

    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public SKColor Color { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; } = new List<Entry>();

        public SKColor BackgroundColor { get; set; }

        public float LabelTextSize { get; set; }

        public float Margin { get; set; }
    }

    public class PointChart : Chart
    {
        public PointMode PointMode { get; set; }

        public float PointSize { get; set; }

        public byte PointAreaAlpha { get; set; }

        public Orientation LabelOrientation { get; set; }

        public Orientation ValueLabelOrientation { get; set; }
    }

    public class RadialGaugeChart : Chart
    {
        public float MinValue { get; set; }

        public float MaxValue { get; set; }
    }
}

namespace Microcharts.Forms
{
    public class ChartView : View
    {
        public static readonly BindableProperty ChartProperty = BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView));

        public Chart Chart
        {
            get { return (Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }
    }
}
