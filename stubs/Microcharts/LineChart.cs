// Stands in for Microcharts.LineChart (Microcharts): the entries joined by a line, each marked by a dot in its colour.
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    /// <summary>
    /// Joins the points with straight segments, each coloured by its later entry, and marks each
    /// with a dot; the library's LineChart draws spline curves by default.
    /// </summary>
    public class LineChart : Chart
    {
        public float LineSize { get; set; } = 3;

        public float PointSize { get; set; } = 14;

        protected override void DrawContent(SKCanvas canvas, SKRect area, IList<ChartEntry> entries, SKPoint[] points, float itemWidth, float origin)
        {
            using (var line = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = LineSize })
            using (var dot = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill })
            {
                for (var i = 1; i < points.Length; i++)
                {
                    line.Color = entries[i].Color;
                    canvas.DrawLine(points[i - 1], points[i], line);
                }
                for (var i = 0; i < points.Length; i++)
                {
                    dot.Color = entries[i].Color;
                    canvas.DrawCircle(points[i], PointSize / 2, dot);
                }
            }
        }
    }
}
