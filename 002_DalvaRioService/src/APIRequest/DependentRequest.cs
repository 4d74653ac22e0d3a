/*
 * Dependent record sent as openEHR flat-path keys, reusing the key paths of the matching
 * PatientUpdatRequest fields, with Name matching FullName and Email matching Contacts.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class DependentRequest
    {
        #region Public Properties
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/identities[at0002.1][openEHR-DEMOGRAPHIC-PARTY_IDENTITY.person_name.v1]/details[at0001]/items[at0010]/value")]
        public string Name { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0001]/items[at0010]/value")]
        public string BirthDay { get; set; }

        /// <summary>
        /// Gender reads the defining_code in the same item group as BirthDay, so it carries a code
        /// rather than that item's plain value.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0001]/items[at0017]/value/defining_code")]
        public string Gender { get; set; }

        /// <summary>
        /// Unknown and CodeAc007 point at the same item, at0033: the first at its value, the second
        /// at that value's defining_code.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0033]/value")]
        public string Unknown { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0033]/value/defining_code")]
        public string CodeAc007 { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.electronic_communication.v1]/name/value")]
        public string Email { get; set; }

        /// <summary>
        /// Unlike PatientUpdatRequest.PersonPatient, which always writes a fixed string, Patient
        /// has a setter and carries whatever the caller assigns.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-ROLE.healthcare_consumer.v1]/identities[at0001]/relationships[at0003]/details[at0030]/items[at0031][openEHR-DEMOGRAPHIC-CLUSTER.person_identifier.v1]/items[at0001]/value")]
        public string Patient { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-ROLE.healthcare_provider_organisation.v1]/details[at0001]/items[at0010][openEHR-DEMOGRAPHIC-CLUSTER.provider_identifier.v1]/items[at0001]/value")]
        public string NameAndDomain { get; set; }
        #endregion
    }
}
