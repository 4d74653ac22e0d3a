/*
 * Holds one string, sent under the uppercase key IMAGEURI.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class IdentifiersUri
    {
        #region Public Properties
        [JsonProperty("IMAGEURI")]
        public string Imageuri { get; set; }

        #endregion
    }
}
