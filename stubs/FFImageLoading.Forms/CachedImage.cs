// Stands in for FFImageLoading.Forms.CachedImage (Xamarin.FFImageLoading.Forms): an Image that keeps its loaded
// sources in the image cache and carries the caching and transformation settings the pages give it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public static readonly BindableProperty CacheDurationProperty =
            BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan?), typeof(CachedImage), null);

        public static readonly BindableProperty RetryCountProperty =
            BindableProperty.Create(nameof(RetryCount), typeof(int), typeof(CachedImage), 3);

        public static readonly BindableProperty TransformationsProperty =
            BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage), null,
                defaultValueCreator: b => new List<ITransformation>());

        /// <summary>Decode the image at the size of the view rather than its own.</summary>
        public bool DownsampleToViewSize
        {
            get { return (bool)GetValue(DownsampleToViewSizeProperty); }
            set { SetValue(DownsampleToViewSizeProperty, value); }
        }

        /// <summary>How long a downloaded image stays in the disk cache; null keeps the default.</summary>
        public TimeSpan? CacheDuration
        {
            get { return (TimeSpan?)GetValue(CacheDurationProperty); }
            set { SetValue(CacheDurationProperty, value); }
        }

        /// <summary>How many times a failed download is tried again.</summary>
        public int RetryCount
        {
            get { return (int)GetValue(RetryCountProperty); }
            set { SetValue(RetryCountProperty, value); }
        }

        public List<ITransformation> Transformations
        {
            get { return (List<ITransformation>)GetValue(TransformationsProperty); }
            set { SetValue(TransformationsProperty, value); }
        }

        /// <summary>The cache key of the current source, with the transformations applied to it.</summary>
        public string CacheKey
        {
            get
            {
                var key = KeyOf(Source);
                if (key == null)
                    return null;
                foreach (var t in Transformations)
                    key += ";" + t?.Key;
                return key;
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName || propertyName == TransformationsProperty.PropertyName)
                ImageCache.Add(CacheKey);
        }

        /// <summary>Drops the source from the given cache, so that the next load reads it again.</summary>
        public static Task InvalidateCache(ImageSource source, CacheType cacheType, bool removeSimilar = false)
        {
            ImageCache.Remove(KeyOf(source), cacheType, removeSimilar);
            return Task.CompletedTask;
        }

        internal static string KeyOf(ImageSource source)
        {
            if (source is FileImageSource file)
                return file.File;
            if (source is UriImageSource uri)
                return uri.Uri?.ToString();
            if (source != null)
                return "stream:" + source.GetHashCode().ToString("x");
            return null;
        }
    }
}
