// Stands in for FFImageLoading.Work.ITransformation (Xamarin.FFImageLoading): a transformation applied to a loaded image.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        /// <summary>Identifies the transformation and its settings; part of an image's cache key.</summary>
        string Key { get; }
    }
}
