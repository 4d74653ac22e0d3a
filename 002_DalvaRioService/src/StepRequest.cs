/*
 * Records a step count and a walked distance as a composition. It inherits the composer,
 * participation and Register handling from CompositionBase, so its JSON comes from that ToString
 * with these path keys added.
 */
using Newtonsoft.Json;
using DalvaRio.Service.APIObjects;

namespace DalvaRio.Service
{
    namespace APIRequest
    {
        public class StepRequest:CompositionBase
        {
            /// <summary>
            /// The count and the distance both sit in the first event, marked ':0' in the path.
            /// </summary>
            [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0027]/value")]
            public string StepCount { get; set; }
            [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-EVALUATION.container.v0]/data[at0001]/items[at0004][openEHR-EHR-CLUSTER.free_text.v1]:0/items[at0001]/value")]
            public string ManualInputDevice { get; set; }
            /// <summary>
            /// Value and unit share a path and differ only in the last segment. Because nulls are
            /// dropped on serialization, setting one without the other sends a number with no unit,
            /// or a unit with no number.
            /// </summary>
            [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0025]/value")]
            public string PhysicalActivityAmountDistance { get; set; }
            [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0025]/units")]
            public string PhysicalActivityAmountDistanceUnit { get; set; }
            /// <summary>
            /// This is the time of the same ':0' event; it is a string, so its format is up to the
            /// caller.
            /// </summary>
            [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.physical_activity.v0]/data[at0001]/events[at0002]:0/time")]
            public string PhysicalActivityRegisterDate { get; set; }
            public StepRequest()
            {
            }
        }
    }
}
