/*
 * Reads a problem description and its registration time from JSON keyed by openEHR archetype
 * paths.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class PersonProblemList
    {
        /// <summary>
        /// Each full path, brackets and braces included, is one literal key that must match
        /// exactly.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.story.v1]/data[at0001]/events[at0002]:{0}/data[at0003]/items[at0004]/value")]
        public string ProblemDescription { get; set; }
        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.story.v1]/data[at0001]/events[at0002]:{0}/time")]
        public string ProblemRegisterDate { get; set; }
    }
}
