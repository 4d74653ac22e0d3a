/*
 * Links two people by UUID, uuidPerson and uuidRelatedPerson, with a relationship type and an
 * alternative domain id, all as strings under camel-case keys.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class SaveRelationshipRequest
    {
        #region Public Properties
        [JsonProperty("relationshipType")]
        public string RelationshipType { get; set; }


        [JsonProperty("uuidPerson")]
        public string UuidPerson { get; set; }


        [JsonProperty("uuidRelatedPerson")]
        public string UuidRelatedPerson { get; set; }

        [JsonProperty("idDomainAlternative")]
        public string IdDomainAlternative { get; set; }
        #endregion
    }
}
