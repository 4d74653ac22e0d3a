// Stands in for the platform part of Plugin.Share: hands the message to Send, which prints
// `share <chooser title> | <title> | <text> | <url>` unless the platform replaced it.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share
{
    public class ShareImplementation : IShare
    {
        /// <summary>Shows the share sheet; by default prints a `share ...` line.</summary>
        public static Action<ShareMessage, ShareOptions> Send { get; set; } = (message, options) =>
            Console.WriteLine("share " + options?.ChooserTitle + " | " + message.Title + " | " + message.Text + " | " + message.Url);

        public Task<bool> Share(ShareMessage message, ShareOptions options = null)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            Send(message, options);
            return Task.FromResult(true);
        }
    }
}
