/*
 * Image list query carrying an EHR id and a template name as camel-case JSON keys.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class ImageListRequest
    {
        #region Public Properties
        [JsonProperty("ehrId")] 
        public string EhrId { get; set; }

        [JsonProperty("templateName")] 
        public string TemplateName { get; set; }

        #endregion

    }
}
