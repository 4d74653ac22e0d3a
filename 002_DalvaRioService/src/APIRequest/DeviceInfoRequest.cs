/*
 * Device description nested inside DeviceData; each JsonProperty name repeats its property name
 * exactly, keeping the keys capitalized as written, and all four fields are strings.
 */
using DalvaRio.Service.APIObjects;
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class DeviceInfoRequest
    {
        #region Public Properties
        [JsonProperty("Font")]
        public string Font { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Manufacturer")]
        public string Manufacturer { get; set; }

        [JsonProperty("Model")]
        public string Model { get; set; }

        #endregion
    }
}
