/*
 * Two openEHR flat-path keys reused from PatientUpdatRequest: Image shares the key of Idenifiers
 * and Domain shares that of HealthProviderIdenti, so the same nodes are filled under other
 * property names.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class IdentifiersRequest
    {
        #region Public Properties
        [JsonProperty("[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]/details[at0001]/items[at0005][openEHR-DEMOGRAPHIC-CLUSTER.person_identifier.v1]/items[at0001]/value")]
        public string Image { get; set; }

        [JsonProperty("[openEHR-DEMOGRAPHIC-ROLE.healthcare_provider_organisation.v1]/details[at0001]/items[at0010][openEHR-DEMOGRAPHIC-CLUSTER.provider_identifier.v1]/items[at0001]/value")]
        public string Domain { get; set; }

        #endregion
    }
}
