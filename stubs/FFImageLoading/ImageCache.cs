// Stands in for the image cache of Xamarin.FFImageLoading: remembers which sources were loaded, in memory and on
// disk, so that CachedImage.InvalidateCache can drop them and the next load takes the source afresh.
using System.Collections.Generic;
using FFImageLoading.Cache;

namespace FFImageLoading
{
    public static class ImageCache
    {
        private static readonly object _lock = new object();
        private static readonly HashSet<string> _memory = new HashSet<string>();
        private static readonly HashSet<string> _disk = new HashSet<string>();

        /// <summary>Records a loaded source under its key. Returns false when it was already cached.</summary>
        public static bool Add(string key)
        {
            if (key == null)
                return false;
            lock (_lock)
            {
                _disk.Add(key);
                return _memory.Add(key);
            }
        }

        public static bool Contains(string key)
        {
            if (key == null)
                return false;
            lock (_lock)
                return _memory.Contains(key) || _disk.Contains(key);
        }

        /// <summary>Drops the key (and, with removeSimilar, every key that starts with it) from the given cache.</summary>
        public static void Remove(string key, CacheType cacheType, bool removeSimilar)
        {
            if (key == null)
                return;
            lock (_lock)
            {
                if (cacheType == CacheType.Memory || cacheType == CacheType.All)
                    RemoveFrom(_memory, key, removeSimilar);
                if (cacheType == CacheType.Disk || cacheType == CacheType.All)
                    RemoveFrom(_disk, key, removeSimilar);
            }
        }

        private static void RemoveFrom(HashSet<string> set, string key, bool removeSimilar)
        {
            if (removeSimilar)
                set.RemoveWhere(k => k.StartsWith(key, System.StringComparison.Ordinal));
            else
                set.Remove(key);
        }
    }
}
