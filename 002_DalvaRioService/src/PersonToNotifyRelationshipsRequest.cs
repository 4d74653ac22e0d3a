/*
 * Links a person to a related person by uuid and relationship type, with a domain id. It uses
 * plain camelCase keys rather than openEHR paths.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service
{
    namespace APIRequest
    {
        public class PersonToNotifyRelationshipsRequest
        {
            [JsonProperty("relationshipType")]
            public string RelationshipType { get; set; }
            [JsonProperty("uuidPerson")]
            public string UuidPerson { get; set; }
            [JsonProperty("uuidRelatedPerson")]
            public string UuidRelatedPerson { get; set; }
            [JsonProperty("idDomainAlternative")]
            public string IdDomainAlternative { get; set; }
            public PersonToNotifyRelationshipsRequest()
            {
            }
        }
    }
}
