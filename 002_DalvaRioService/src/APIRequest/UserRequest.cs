/*
 * Wraps a UserInfo object under the single key context, as a nested JSON object.
 */
using DalvaRio.Service.APIObjects;
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class UserRequest
    {
        #region Public Properties
        [JsonProperty("context")]
        public UserInfo Context { get; set; }
        #endregion
    }
}
