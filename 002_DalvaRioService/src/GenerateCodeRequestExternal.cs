/*
 * Carries an external ssoId, its source and a response format. The wire keys differ from the
 * property names; for example, ExternalSsoID serializes as ssoId.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service
{
    namespace APIRequest
    {
        public class GenerateCodeRequestExternal
        {
            [JsonProperty("ssoId")]
            public string ExternalSsoID { get; set; }
            [JsonProperty("format")]
            public string FormatResponse { get; set; }
            [JsonProperty("ssoSource")]
            public string SsoSource { get; set; }

            public GenerateCodeRequestExternal()
            {
               
            }
        }
    }
}
