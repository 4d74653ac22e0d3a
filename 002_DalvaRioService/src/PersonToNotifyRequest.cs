/*
 * Carries demographic fields for a person to notify. Each field is serialized under a full openEHR
 * path string as one flat key, not as nested objects. It does not derive from CompositionBase, so
 * standard Json.NET serialization produces exactly these keys. Unset properties are written as
 * null unless the serializer is set to ignore nulls.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service
{
    namespace APIRequest
    {
        public class PersonToNotifyRequest
        {
            //NOME DA PESSOA PARA NOTIFICAÇÃO
            [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/identities[at0002.1][openEHR-DEMOGRAPHIC-PARTY_IDENTITY.person_name.v1]/details[at0001]/items[at0010]/value")]
            public string PersonToNotifyName { get; set; }
            //DATA DE NASCIMENTO PESSOA PARA NOTIFICACAO
            [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0001]/items[at0010]/value")]
            public string PersonToNotifyBirthday { get; set; }
            //SEXO
            [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0001]/items[at0017]/value/defining_code")]
            public string PersonToNotifySex { get; set; }
            //ESTADO CIVIL
            [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0033]/value")]
            public string PersonToNotifyCivilState { get; set; }
            /// <summary>
            /// The civil state uses two keys on the same path: one ends in /value and this one ends
            /// in /value/defining_code. They are kept as separate properties, so each must be set
            /// on its own.
            /// </summary>
            [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0033]/value/defining_code")]
            public string PersonToNotifyCivilStateCode { get; set; }
            //TELEFONE E EMAIL
            [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.electronic_communication.v1]/name/value")]
            public string PersonToNotifyPhoneAndEmail { get; set; }
            /// <summary>
            /// This key is the same path used by Nameanddomain in EthnicityRequest and
            /// SocialNameRequest.
            /// </summary>
            [JsonProperty("[openEHR-DEMOGRAPHIC-ROLE.healthcare_provider_organisation.v1]/details[at0001]/items[at0010][openEHR-DEMOGRAPHIC-CLUSTER.provider_identifier.v1]/items[at0001]/value")]
            public string PersonToNotifyHealthcareProviderOrganisation { get; set; }
            public PersonToNotifyRequest()
            {
               
            }
        }
    }
}
