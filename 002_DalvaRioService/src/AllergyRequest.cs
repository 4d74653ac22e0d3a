/*
 * Sends a single allergy as a composition built on CompositionBase. Its JSON text comes from the
 * inherited ToString, which includes this adverse reaction path key along with any Register
 * entries.
 */
using System;
using Newtonsoft.Json;
using DalvaRio.Service.APIObjects;

namespace DalvaRio.Service
{
    namespace APIRequest
    {
        public class AllergyRequest:CompositionBase
        {
            [JsonProperty("[openEHR-EHR-COMPOSITION.adverse_reaction_list.v1]/content[openEHR-EHR-SECTION.adverse_reactions.v0]/items[at0001][openEHR-EHR-EVALUATION.adverse_reaction_risk.v1]/data[at0001]/items[at0002]/value")]
            public string Allergy { get; set; }
            /// <summary>
            /// These keys repeat the composer and lifecycle keys declared in CompositionBase:
            /// Party_Self, Type, Namespace and Value mirror PartySelf, RefType, UuidDomain and
            /// UuidPerson.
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
            public AllergyRequest()
            {
            }
        }
    }
}
