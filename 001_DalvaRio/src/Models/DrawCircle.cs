/*
 * Bundles a circle's center, radius, SkiaSharp paint and target canvas.
 */
using SkiaSharp;

namespace DalvaRio.Models
{
    public class DrawCircle
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Radius { get; set; }
        public SKPaint CirclePaint { get; set; }
        public SKCanvas Canvas { get; set; }
    }
}
