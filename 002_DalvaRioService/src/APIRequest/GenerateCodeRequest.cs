/*
 * Code generation payload; ValidateCodeRequest sends the same three keys, username, ownerUuid and
 * ownerType, and adds codeValidation.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class GenerateCodeRequest
    {
        #region Public Properties
        [JsonProperty("username")]
        public string UserName { get; set; }

        [JsonProperty("ownerUuid")]
        public string OwnerUuid { get; set; }

        [JsonProperty("ownerType")]
        public string OwnerType { get; set; }

        #endregion
    }
}
