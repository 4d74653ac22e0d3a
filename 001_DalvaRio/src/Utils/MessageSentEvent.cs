/*
 * Prism pub-sub event whose payload is a single string.
 */
using Prism.Events;

namespace DalvaRio.Utils
{
    public class MessageSentEvent : PubSubEvent<string>
    {
    }
}
