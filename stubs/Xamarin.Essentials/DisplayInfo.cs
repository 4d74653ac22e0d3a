// Stands in for Xamarin.Essentials.DisplayInfo: the screen's size in pixels, density and orientation.
namespace Xamarin.Essentials
{
    /// <summary>
    /// Lacks the Rotation of Xamarin.Essentials' DisplayInfo; Equals here is the default
    /// field-by-field struct comparison.
    /// </summary>
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }

        public DisplayOrientation Orientation { get; }

        public override string ToString()
        {
            return $"{nameof(Width)}: {Width}, {nameof(Height)}: {Height}, {nameof(Density)}: {Density}, {nameof(Orientation)}: {Orientation}";
        }
    }
}
