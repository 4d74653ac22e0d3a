/*
 * Blood-match composition payload that adds three openEHR flat-path keys to the fields inherited
 * from CompositionBase.
 */
using DalvaRio.Service.APIObjects;
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class BloodMatchRequest : CompositionBase
    {
        #region Public Properties
        /// <summary>
        /// All three keys share one observation path with event index :0, and the two value keys
        /// differ only in the item code: at0004 here and at0005 for RhesusType.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.blood_match.v1]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value")]
        public string BloodType { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.blood_match.v1]/data[at0001]/events[at0002]:0/data[at0003]/items[at0005]/value")]
        public string RhesusType { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.blood_match.v1]/data[at0001]/events[at0002]:0/time")]
        public string EventTime { get; set; }

        #endregion
    }
}
