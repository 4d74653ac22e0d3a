// Stands in for FFImageLoading.Cache.CacheType (Xamarin.FFImageLoading): which cache an invalidation clears.
namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All
    }
}
