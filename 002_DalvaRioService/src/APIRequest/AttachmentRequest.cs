/*
 * Request body for attachment calls, serialized by Json.NET with each key set through
 * JsonProperty; every field is a string, so an unset field is null rather than a default value.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class AttachmentRequest
    {
        #region Public Properties
        /// <summary>
        /// Four keys differ from the property names: Url goes out as urlTarget, AccessToken as
        /// accessTokenKey, Composition as compositionFilePath and Description as fileInfo.
        /// </summary>
        [JsonProperty("urlTarget")]
        public string Url { get; set; }

        [JsonProperty("fileName")]
        public string FileName { get; set; }

        [JsonProperty("accessTokenKey")]
        public string AccessToken { get; set; }

        [JsonProperty("ehrId")]
        public string EHRId { get; set; }

        [JsonProperty("compositionFilePath")]
        public string Composition { get; set; }

        [JsonProperty("templateId")]
        public string TemplateId { get; set; }

        [JsonProperty("templateName")]
        public string TemplateName { get; set; }

        [JsonProperty("templateDescription")]
        public string TemplateDescription { get; set; }

        [JsonProperty("applicationRegisterId")]
        public string ApplicationRegisterId { get; set; }

        [JsonProperty("appliance")]
        public string Appliance { get; set; }

        [JsonProperty("fileType")]
        public string FileType { get; set; }

        [JsonProperty("fileInfo")]
        public string Description { get; set; }

        [JsonProperty("fileHash")]
        public string FileHash { get; set; }

        [JsonProperty("userUuid")]
        public string UserUuid { get; set; }
        #endregion
    }
}
