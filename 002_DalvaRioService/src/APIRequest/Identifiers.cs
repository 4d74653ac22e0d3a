/*
 * Name and domain pair, serialized under the lowercase keys name and domain.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class Identifiers
    {
        #region Public Properties
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("domain")]
        public string Domain { get; set; }

        #endregion
    }
}
