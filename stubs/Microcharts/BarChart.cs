// Stands in for Microcharts.BarChart (Microcharts): one bar per entry, from zero to its value, in its colour.
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    public class BarChart : Chart
    {
        /// <summary>Share of an entry's width that its bar takes.</summary>
        public float BarWidthRatio { get; set; } = 0.6f;

        protected override void DrawContent(SKCanvas canvas, SKRect area, IList<ChartEntry> entries, SKPoint[] points, float itemWidth, float origin)
        {
            var barWidth = Math.Max(1, itemWidth * BarWidthRatio);
            using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill })
            {
                for (var i = 0; i < entries.Count; i++)
                {
                    paint.Color = entries[i].Color;
                    var top = Math.Min(points[i].Y, origin);
                    var bottom = Math.Max(points[i].Y, origin);
                    if (bottom - top < 1)
                        bottom = top + 1;
                    canvas.DrawRect(new SKRect(points[i].X - barWidth / 2, top, points[i].X + barWidth / 2, bottom), paint);
                }
            }
        }
    }
}
