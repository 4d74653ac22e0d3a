// Stands in for FFImageLoading.Forms.Platform.CachedImageRenderer (the Android part of Xamarin.FFImageLoading.Forms):
// the platform start-up call. Images are shown by the screen stand-in like any Image.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static bool? EnableFastRenderer { get; private set; }

        public static void Init(bool? enableFastRenderer)
        {
            EnableFastRenderer = enableFastRenderer;
            IsInitialized = true;
        }
    }
}
