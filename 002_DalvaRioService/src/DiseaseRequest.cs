/*
 * Sends a single disease as a composition built on CompositionBase and adds one problem-list path
 * key. Its text comes from the inherited ToString.
 */
using System;
using Newtonsoft.Json;
using DalvaRio.Service.APIObjects;

namespace DalvaRio.Service
{
    namespace APIRequest
    {
        public class DiseaseRequest : CompositionBase
        {
            [JsonProperty("[openEHR-EHR-COMPOSITION.problem_list.v1]/content[at0002][openEHR-EHR-EVALUATION.problem_diagnosis.v1]/data[at0001]/items[at0002]/value")]
            public string Disease { get; set; }
            /// <summary>
            /// The remaining keys repeat the composer and lifecycle keys of CompositionBase under
            /// other property names; for example, Definitive mirrors LifeCycle on "definitive".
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
            public string Namespace { get; set; }
            [JsonProperty("composer/external_ref/id/value")]
            public string Value { get; set; }
            public DiseaseRequest()
            {
            }
        }
    }
}
