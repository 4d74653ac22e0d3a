#region namespaces
using Newtonsoft.Json;



#endregion

/// <summary>
/// Data user.
/// </summary>
namespace DalvaRio.Service
{
    namespace APIObjects
    {               
        /// <summary>
        /// User object and result description. User retorna nulo se Erro
        /// </summary>
        public class UserObject
        {
            /// <summary>
            /// Gets or sets the messages.
            /// </summary>
            /// <value>The messages.</value>
            [JsonProperty("messages")]
            public string Messages { get; set; }
            /// <summary>
            /// Gets or sets the message.
            /// </summary>
            /// <value>The message.</value>
            [JsonProperty("message")]
            public string Message { get; set; }

            /// <summary>
            /// Field, not property, with no JSON attribute. It is filled by name only.
            /// </summary>
            public LoginUser UserInfo;

            /// <summary>
            /// Gets or sets the user.
            /// </summary>
            /// <value>The user.</value>
            [JsonProperty("user")]
            public object User { get; set; }


            /// <summary>
            /// Gets or sets the error description.
            /// </summary>
            /// <value>The error description.</value>
            public string ErrorDescription { get; set; }
        }
    }
}
