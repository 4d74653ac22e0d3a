// Stands in for Microcharts.Forms.ChartView (Microcharts.Forms): a canvas view that draws its Chart, again
// whenever the chart is replaced or the view is resized.
using Xamarin.Forms;
using SkiaSharp.Views.Forms;

namespace Microcharts.Forms
{
    public class ChartView : SKCanvasView
    {
        public static readonly BindableProperty ChartProperty =
            BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView), null,
                propertyChanged: (b, o, n) => ((ChartView)b).InvalidateSurface());

        public ChartView()
        {
            BackgroundColor = Color.Transparent;
            PaintSurface += OnChartPaintSurface;
        }

        public Chart Chart
        {
            get { return (Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }

        private void OnChartPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            Chart?.Draw(e.Surface.Canvas, e.Info.Width, e.Info.Height);
        }
    }
}
