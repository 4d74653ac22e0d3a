/*
 * Maps the ehrId key to Id.
 */
#region namespaces
using Newtonsoft.Json;
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {        
        public class EHR
        {
            [JsonProperty("ehrId")]
            public string Id { get; set; }
        }
    }
}
