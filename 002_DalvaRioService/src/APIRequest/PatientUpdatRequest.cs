/*
 * Patient update payload in openEHR flat format: each property's JsonProperty name is a full
 * archetype path, and Json.NET writes the object as one flat JSON map from path to value. Most
 * paths sit under the person-patient archetype, while the healthcare consumer, provider
 * organisation and individual provider archetypes each add their own keys. Index suffixes such as
 * :0 and :1 pick which repeated relationship node a key fills.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class PatientUpdatRequest
    {
        #region Public Properties
        /// <summary>
        /// FullName and SocialName are two items, at0010 and at0002, in the same identity details
        /// block.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/identities[at0002.1][openEHR-DEMOGRAPHIC-PARTY_IDENTITY.person_name.v1]/details[at0001]/items[at0010]/value")]
        public string FullName { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/identities[at0002.1][openEHR-DEMOGRAPHIC-PARTY_IDENTITY.person_name.v1]/details[at0001]/items[at0002]/value")]
        public string SocialName { get; set; }

        /// <summary>
        /// Idenifiers is written into a nested details[at0001] block of the person details tree,
        /// not into its items list as BirthDay is.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/details[at0001]/items[at0005][openEHR-DEMOGRAPHIC-CLUSTER.person_identifier.v1]/items[at0001]/value")]
        public string Idenifiers { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0001]/items[at0010]/value")]
        public string BirthDay { get; set; }

        /// <summary>
        /// InfoCode takes the defining_code in the same item group as BirthDay, so it expects a
        /// code rather than free text.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0001]/items[at0017]/value/defining_code")]
        public string InfoCode { get; set; }

        /// <summary>
        /// Status and StatusCode address one item, at0033: the first its value, the second that
        /// value's defining_code.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0033]/value")]
        public string Status { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0033]/value/defining_code")]
        public string StatusCode { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.electronic_communication.v1]/name/value")]
        public string Contacts { get; set; }

        /// <summary>
        /// PersonPatient has only a getter, so it always serializes as the fixed string patient,
        /// and Json.NET does not store an incoming value for this key.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-ROLE.healthcare_consumer.v1]/identities[at0001]/relationships[at0003]/details[at0030]/items[at0031][openEHR-DEMOGRAPHIC-CLUSTER.person_identifier.v1]/items[at0001]/value")]
        public string PersonPatient => "patient";

        [JsonProperty("[openEHR-DEMOGRAPHIC-ROLE.healthcare_provider_organisation.v1]/details[at0001]/items[at0010][openEHR-DEMOGRAPHIC-CLUSTER.provider_identifier.v1]/items[at0001]/value")]
        public string HealthProviderIdenti { get; set; }

        /// <summary>
        /// Mother and father share one relationship path and differ only in the index: :0 fills the
        /// first relationship node and :1 the second, and each node gets a value key and a
        /// defining_code key.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/relationships[at0004.1]:0/details[at0.40]/items[at0040]/value")]
        public string MotherName { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/relationships[at0004.1]:0/details[at0.40]/items[at0040]/value/defining_code")]
        public string RalationshipMother { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/relationships[at0004.1]:1/details[at0.40]/items[at0040]/value")]
        public string FatherName { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/relationships[at0004.1]:1/details[at0.40]/items[at0040]/value/defining_code")]
        public string RalationshipFather { get; set; }

        /// <summary>
        /// The address keys from here to Complement all sit under one address archetype node; UF
        /// and StreetType carry defining codes, the rest plain values.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.address.v1]/details[at0001]/items[at0006]/value")]
        public string CEP { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.address.v1]/details[at0001]/items[at0008]/value/defining_code")]
        public string UF { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.address.v1]/details[at0001]/items[at0007]/value")]
        public string City { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.address.v1]/details[at0001]/items[at0003]/value")]
        public string District { get; set; }

        /// <summary>
        /// StreetType is the only int in the class, so it cannot be null, goes out as a JSON number
        /// and is 0 when never set.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.address.v1]/details[at0001]/items[at0002]/items[at0027]/value/defining_code")]
        public int StreetType { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.address.v1]/details[at0001]/items[at0002]/items[at0028]/value")]
        public string Street { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.address.v1]/details[at0001]/items[at0002]/items[at0029]/value")]
        public string Number { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.address.v1]/details[at0001]/items[at0002]/items[at0022]/value")]
        public string Complement { get; set; }

        /// <summary>
        /// ProfessionalType and ProfessionalName come from a separate individual provider archetype
        /// rather than from the person-patient record.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-ROLE.individual_provider.v0]/relationships[at0005]/details[at0050]/items[at0052]/value")]
        public string ProfessionalType { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-ROLE.individual_provider.v0]/identities[at0001][openEHR-DEMOGRAPHIC-PARTY_IDENTITY.person_name.v1]/details[at0001]/items[at0010]/value")]
        public string ProfessionalName { get; set; }

        /// <summary>
        /// Ethnicity is a direct item, at0034, of the person details tree, next to the status item
        /// at0033.
        /// </summary>
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/items[at0034]/value")]
        public string Ethnicity { get; set; }

        #endregion
    }
}
