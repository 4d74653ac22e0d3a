/*
 * Holds dependent data. Dependent is a subject reference paired with an action, and DependentItem
 * is a related person record with relationship type and ids. DependentItem also carries a
 * Xamarin.Forms image, a selection flag and a command next to its JSON fields.
 */
using Newtonsoft.Json;
using System.Windows.Input;
using DalvaRio.Service.APIObjects;
using Xamarin.Forms;

namespace DalvaRio.Service
{
    namespace APIObjects
    {
        public class Dependent
        {
            /// <summary>
            /// The property names are lower-case like the keys, but the attributes still fix the
            /// exact wire names.
            /// </summary>
            [JsonProperty("subjectId")]
            public string subjectId { get; set; }
            [JsonProperty("subjectNamespace")]
            public string subjectNamespace { get; set; }
            [JsonProperty("action")]
            public string action { get;set;}
        }

        public class DependentItem
        {
            /// <summary>
            /// The key is spelled uuidtRelatedPerson, so this attribute, not the property name,
            /// decides what the JSON must contain.
            /// </summary>
            [JsonProperty("uuidtRelatedPerson")]
            public string UuidtRelatedPerson { get; set; }
            [JsonProperty("relatedPersonName")]
            public string RelatedPersonName { get; set; }
            [JsonProperty("relationshipTypeName")]
            public string RelationshipTypeName { get; set; }
            [JsonProperty("uuidPerson")]
            public string UuidPerson { get; set; }
            [JsonProperty("relatedPersonBirthDate")]
            public string RelatedPersonBirthDate { get; set; }
            [JsonProperty("id")]
            public int Id { get; set; }
            [JsonProperty("uuid")]
            public string Uuid { get; set; }
            [JsonProperty("idDomainAlternative")]
            public string IdDomainAlternative { get; set; }
            [JsonProperty("uuidRelationshipType")]
            public string UuidRelationshipType { get; set; }
            [JsonProperty("relationshipTypeIdAlternative")]
            public string RelationshipTypeIdAlternative { get; set; }

            /// <summary>
            /// These three have no JsonProperty, so Json.NET maps them only by their property
            /// names.
            /// </summary>
            public ImageSource RelatedPersonImage { get; set; }
            public bool Selected { get; set; }
            public ICommand TapCellTrash { get; set; }

        }
    }
}
