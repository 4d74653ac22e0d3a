// Stands in for Plugin.Share.Abstractions.ShareMessage (Plugin.Share): what is shared.
namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Url { get; set; }
    }
}
