/*
 * Maps a gender entry's name, uuid and alternative ids to camelCase JSON keys.
 */
#region namespaces
using Newtonsoft.Json;
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {               
        public class Gender 
        {
            #region properties
            /// <summary>
            /// The keys match the property names except for case, so the attributes fix the
            /// camelCase spelling on output.
            /// </summary>
            [JsonProperty("idAlternative")]
            public string IdAlternative { get; set; }
            [JsonProperty("name")]
            public string Name { get; set; }
            [JsonProperty("uuid")]
            public string Uuid { get; set; }
            [JsonProperty("idDomainAlternative")]
            public string IdDomainAlternative { get; set; }

			#endregion
		}
    }
}
