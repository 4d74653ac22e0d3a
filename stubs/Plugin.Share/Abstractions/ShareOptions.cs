// Stands in for Plugin.Share.Abstractions.ShareOptions (Plugin.Share): how the share sheet is shown.
namespace Plugin.Share.Abstractions
{
    public class ShareOptions
    {
        public string ChooserTitle { get; set; }
    }
}
