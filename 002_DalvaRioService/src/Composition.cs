/*
 * Maps the compositionUid key to Id.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service
{
    namespace APIObjects
    {        
        public class Composition
        {
            [JsonProperty("compositionUid")]
            public string Id { get; set; }
        }
    }
}
