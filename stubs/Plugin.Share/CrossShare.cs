// Stands in for Plugin.Share.CrossShare (Plugin.Share): the entry point. Settable, so the platform stand-in may
// put its own implementation in.
using Plugin.Share.Abstractions;

namespace Plugin.Share
{
    public static class CrossShare
    {
        private static IShare _current;

        public static IShare Current
        {
            get { return _current ?? (_current = new ShareImplementation()); }
            set { _current = value; }
        }
    }
}
