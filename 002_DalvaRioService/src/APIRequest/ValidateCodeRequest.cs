/*
 * Code validation payload: the three keys of GenerateCodeRequest plus codeValidation, all strings,
 * so any unset field is null.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class ValidateCodeRequest
    {
        #region Public Properties
        [JsonProperty("username")] 
        public string UserName { get; set; }

        [JsonProperty("ownerUuid")] 
        public string OwnerUuid { get; set; }

        [JsonProperty("ownerType")] 
        public string OwnerType { get; set; }

        [JsonProperty("codeValidation")] 
        public string CodeValidation { get; set; }

        #endregion
    }
}
