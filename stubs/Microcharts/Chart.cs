// Stands in for Microcharts.Chart (Microcharts): the base of the charts. It lays out the entries over the width,
// scales their values between the lowest and highest (zero included), writes the value labels above and the
// labels below, and leaves the marks themselves to the chart type.
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    public abstract class Chart
    {
        private IEnumerable<ChartEntry> _entries = Enumerable.Empty<ChartEntry>();

        public IEnumerable<ChartEntry> Entries
        {
            get { return _entries; }
            set { _entries = value ?? Enumerable.Empty<ChartEntry>(); }
        }

        public float Margin { get; set; } = 20;

        public float LabelTextSize { get; set; } = 16;

        public SKColor BackgroundColor { get; set; } = SKColors.White;

        /// <summary>The lowest value drawn (at most 0 and at most the least entry).</summary>
        public float MinValue
        {
            get { return Math.Min(0, Entries.Any() ? Entries.Min(e => e.Value) : 0); }
        }

        /// <summary>The highest value drawn (at least 0 and at least the greatest entry).</summary>
        public float MaxValue
        {
            get { return Math.Max(0, Entries.Any() ? Entries.Max(e => e.Value) : 0); }
        }

        public void Draw(SKCanvas canvas, int width, int height)
        {
            canvas.Clear(BackgroundColor);
            var entries = Entries.ToList();
            if (entries.Count == 0 || width <= 0 || height <= 0)
                return;

            var labelHeight = entries.Any(e => !string.IsNullOrEmpty(e.Label)) ? LabelTextSize + Margin : 0;
            var valueHeight = entries.Any(e => !string.IsNullOrEmpty(e.ValueLabel)) ? LabelTextSize + Margin : 0;
            var area = new SKRect(Margin, Margin + valueHeight, width - Margin, height - Margin - labelHeight);
            if (area.Width <= 0 || area.Height <= 0)
                return;

            var itemWidth = area.Width / entries.Count;
            var points = new SKPoint[entries.Count];
            var range = MaxValue - MinValue;
            for (var i = 0; i < entries.Count; i++)
            {
                var ratio = range == 0 ? 0 : (entries[i].Value - MinValue) / range;
                points[i] = new SKPoint(area.Left + itemWidth * (i + 0.5f), area.Bottom - ratio * area.Height);
            }
            var origin = range == 0 ? area.Bottom : area.Bottom - (0 - MinValue) / range * area.Height;

            DrawContent(canvas, area, entries, points, itemWidth, origin);

            using (var paint = new SKPaint { IsAntialias = true, TextSize = LabelTextSize, TextAlign = SKTextAlign.Center })
            {
                for (var i = 0; i < entries.Count; i++)
                {
                    paint.Color = entries[i].TextColor;
                    if (!string.IsNullOrEmpty(entries[i].Label))
                        canvas.DrawText(entries[i].Label, points[i].X, height - Margin, paint);
                    if (!string.IsNullOrEmpty(entries[i].ValueLabel))
                    {
                        paint.Color = entries[i].Color;
                        canvas.DrawText(entries[i].ValueLabel, points[i].X, Math.Min(points[i].Y, origin) - Margin / 2, paint);
                    }
                }
            }
        }

        /// <summary>Draws the marks: points[i] is where entry i's value lies, origin the height of value 0.</summary>
        protected abstract void DrawContent(SKCanvas canvas, SKRect area, IList<ChartEntry> entries, SKPoint[] points, float itemWidth, float origin);
    }
}
