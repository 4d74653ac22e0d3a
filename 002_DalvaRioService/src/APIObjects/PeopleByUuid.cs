/*
 * Shapes a person fetched by uuid, with gender, names and birth date in their own nested types and
 * race read into Ethnicity.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class PeopleByUuid
    {
        /// <summary>
        /// ResourceId has no JsonProperty, so it binds by name; as an int it reads 0 when absent.
        /// </summary>
        public int ResourceId { get; set; }
        
        [JsonProperty("gender")]
        public Gender Gender { get; set; }

        [JsonProperty("nameSocial")]
        public NameSocial NameSocial { get; set; }

        [JsonProperty("name")]
        public Name Name { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("birthDate")]
        public BirthDate BirthDate { get; set; }

        [JsonProperty("idDomainAlternative")]
        public string IdDomainAlternative { get; set; }

        [JsonProperty("race")]
        public string Ethnicity { get; set; }
    }
}
