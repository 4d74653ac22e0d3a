// Stands in for FFImageLoading.Transformations.RoundedTransformation (Xamarin.FFImageLoading.Transformations):
// rounds the corners of the image by the given radius.
using System.Globalization;
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
        public RoundedTransformation()
            : this(30d)
        {
        }

        public RoundedTransformation(double radius)
        {
            Radius = radius;
        }

        public double Radius { get; set; }

        public string Key
        {
            get { return string.Format(CultureInfo.InvariantCulture, "RoundedTransformation,radius={0}", Radius); }
        }
    }
}
