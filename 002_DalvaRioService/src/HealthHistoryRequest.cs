/*
 * Sends one free-text health history entry as a composition built on CompositionBase, placing its
 * text and its timestamp on the same event path.
 */
#region namespaces
using System;
using Newtonsoft.Json;
using DalvaRio.Service.APIObjects;
#endregion

namespace DalvaRio.Service
{
    namespace APIRequest
    {
        public class HealthHistoryRequest : CompositionBase
        {
            /// <summary>
            /// Value and RegisterDate share the ':0' event path and differ only in the final value
            /// or time segment, so the text and its time describe one event.
            /// </summary>
            [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-OBSERVATION.story.v1]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value")]
			public string Value { get; set; }
            [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-OBSERVATION.story.v1]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/time")]
			public string RegisterDate { get; set; }
            /// <summary>
            /// These composer keys repeat those of CompositionBase under other names, with
            /// SubjectNamespace and SubjectId for the namespace and id keys.
            /// </summary>
            [JsonProperty("eFormatTypeComposition")]
            public string EFormatTypeComposition { get; set; }
            [JsonProperty("definitive")]
			public string Definitive { get; set; }
            [JsonProperty("composer/external_ref/party_self")]
            public string Party_Self { get; set; }
            [JsonProperty("composer/external_ref/type")]
			public string Type { get; set; }
            [JsonProperty("composer/external_ref/namespace")]
			public string SubjectNamespace { get; set; }
            [JsonProperty("composer/external_ref/id/value")]
			public string SubjectId { get; set; }
        }
    }
}
