/*
 * Sends a medication entry whose JSON keys are openEHR paths. Unlike the allergy and disease
 * requests, it does not derive from CompositionBase, so it has no Register list or custom ToString
 * and declares its own composer fields. Plain Json.NET serialization of it yields only the keys
 * declared here.
 */
using System;
using Newtonsoft.Json;
using DalvaRio.Service.APIObjects;

namespace DalvaRio.Service
{
    namespace APIRequest
    {
        public class MedicineRequest 
        {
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
            /// <summary>
            /// The start date is a string, so no date format is enforced before sending.
            /// </summary>
            [JsonProperty("[openEHR-EHR-COMPOSITION.medication_list.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-EVALUATION.medication_summary.v0]/data[at0001]/items[at0008]/items[at0011]/value")]
            public string StartDateConsumeMedicine { get; set; }
            /// <summary>
            /// The name and the two register fields share one cluster path with the ':0' segment
            /// and differ only in their final item code. Changing the shared prefix in one
            /// attribute but not the others would split them apart.
            /// </summary>
            [JsonProperty("[openEHR-EHR-COMPOSITION.medication_list.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-EVALUATION.medication_summary.v0]/data[at0001]/items[at0023][openEHR-EHR-CLUSTER.medication_anvisa.v1]:0/items[at0132]/value")]
            public string MedicineName { get; set; }
            [JsonProperty("[openEHR-EHR-COMPOSITION.medication_list.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-EVALUATION.medication_summary.v0]/data[at0001]/items[at0023][openEHR-EHR-CLUSTER.medication_anvisa.v1]:0/items[at0159]/value")]
            public string AnvisaRegister { get; set; }
            [JsonProperty("[openEHR-EHR-COMPOSITION.medication_list.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-EVALUATION.medication_summary.v0]/data[at0001]/items[at0023][openEHR-EHR-CLUSTER.medication_anvisa.v1]:0/items[at0160]/value")]
            public string AnvisaProcess { get; set; }
            public MedicineRequest()
            {
               
            }
        }
    }
}
