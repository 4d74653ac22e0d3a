/*
 * Maps JSON payloads to C# shapes with Newtonsoft attributes: small wrappers that hold a single
 * "value" string, a card layout, two clinical record readers keyed by openEHR flat paths, and a
 * group request that keeps parts of its payload as raw JToken. The path-like keys in SharedWithMe,
 * ClincalImageReturn and Context_participations are literal property names, not navigation, so the
 * incoming JSON must be flat and use exactly those keys. Both record readers share
 * Context_participations for their participant list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    /// <summary>
    /// Wraps the social name in an object with one "value" key, matching JSON of the form {"value":
    /// ...}.
    /// </summary>
    public class NameSocial
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// The date stays a string under "value", and nothing here parses or checks its format.
    /// </summary>
    public class BirthDate
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class Name
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Identifies a party to notify by a subject id and the namespace that id belongs to, both as
    /// strings.
    /// </summary>
    public class PersonToNotify
    {
        [JsonProperty("subjectId")]
        public string SubjectId { get; set; }

        [JsonProperty("subjectNamespace")]
        public string SubjectNamespace { get; set; }
    }

    /// <summary>
    /// Has no JSON attributes, so unless serializer settings rename them the serialized names are
    /// the property names as written, such as SubTitle2 and PhotoPresentation.
    /// </summary>
    public class CardPresentation
    {
        public string SubTitle2 { get; set; }
        public string SubTitle1 { get; set; }
        public string ServiceColor { get; set; }
        public string Title { get; set; }
        public string ServiceTitle { get; set; }
        public string Service { get; set; }
        public string PhotoPresentation { get; set; }
    }

    /// <summary>
    /// Reads one shared multimedia entry: the composer reference, the participations, and the uri,
    /// alternate text, media type, type, value and time of the first event in the health summary
    /// observation.
    /// </summary>
    public class SharedWithMe
    {
        [JsonProperty("composer/external_ref/id/value")]
        public string Composer_External_Value { get; set; }

        [JsonProperty("composer/external_ref/namespace")]
        public string Composer_External_Namespace { get; set; }

        [JsonProperty("composer/external_ref/type")]
        public string Composer_External_Type { get; set; }

        [JsonProperty("composer/external_ref/party_self")]
        public string Composer_External_PartySelf { get; set; }

        [JsonProperty("context/participations")]
        public List<Context_participations> Context_Participations { get; set; }

        /// <summary>
        /// Newtonsoft matches this whole string as one key, and the ":0" is part of the key text,
        /// so only data sent under exactly this event index lands here.
        /// </summary>
        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/uri")]
        public string Uri { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/alternate_text")]
        public string Alternate_Text { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/media_type")]
        public string Media_type { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0005]/value")]
        public string Type { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0009]/value")]
        public string Value { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/time")]
        public string Time { get; set; }
    }

    /// <summary>
    /// Same layout as SharedWithMe, but most keys point into the encounter composition's image
    /// capture observation instead of the health summary multimedia one.
    /// </summary>
    public class ClincalImageReturn
    {
        [JsonProperty("composer/external_ref/id/value")]
        public string Composer_External_Value { get; set; }

        [JsonProperty("composer/external_ref/namespace")]
        public string Composer_External_Namespace { get; set; }

        [JsonProperty("composer/external_ref/type")]
        public string Composer_External_Type { get; set; }

        [JsonProperty("composer/external_ref/party_self")]
        public string Composer_External_PartySelf { get; set; }

        [JsonProperty("context/participations")]
        public List<Context_participations> Context_Participations { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/uri")]
        public string Uri { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/alternate_text")]
        public string Alternate_Text { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0004]/value/media_type")]
        public string Media_type { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0005]/value")]
        public string Value { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.health_summary.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.multimedia.v0]/data[at0001]/events[at0002]:0/data[at0003]/items[at0005]/value")]
        public string Type { get; set; }

        [JsonProperty("[openEHR-EHR-COMPOSITION.encounter.v1]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-OBSERVATION.image_capture.v0]/data[at0001]/events[at0002]:0/time")]
        public string Time { get; set; }
    }

    /// <summary>
    /// Each participation entry is read from flat keys, and Lower_Value and Uper_Value take the
    /// lower and upper bounds of the participation time.
    /// </summary>
    public class Context_participations
    {
        [JsonProperty("participation/function")]
        public string Function { get; set; }

        [JsonProperty("participation/mode/value")]
        public string Value { get; set; }

        /// <summary>
        /// This key ends at "id", while the composer keys end at "id/value", so the two reference
        /// ids come from differently shaped keys.
        /// </summary>
        [JsonProperty("participation/performer/external_ref/id")]
        public string Id { get; set; }

        [JsonProperty("participation/performer/external_ref/namespace")]
        public string Namespace { get; set; }

        [JsonProperty("participation/performer/external_ref/type")]
        public string Type { get; set; }

        [JsonProperty("participation/time/lower/value")]
        public string Lower_Value { get; set; }

        [JsonProperty("participation/time/upper/value")]
        public string Uper_Value { get; set; }
    }

    /// <summary>
    /// The attributed key holds a raw JToken, so its contents can have any shape. FirstJToken has
    /// no attribute and binds by its property name, which gives a typed view of businessName.
    /// </summary>
    public class PeopleGroupRequest
    {
        [JsonProperty("com.sytario.guardian.api.mpi.entities.group.PeopleGroup")]
        public Newtonsoft.Json.Linq.JToken Com_Sytario { get; set; }

        public FirstJToken FirstJToken { get; set; }
    }

    public class FirstJToken
    {
        [JsonProperty("businessName")]
        public BussinessName BussinessName { get; set; }
    }

    /// <summary>
    /// Repeats the same pattern one level down. The attributed key stays raw, while SecondJToken
    /// binds under its property name, not under the SecondToken type name, and carries the plain
    /// "value" string.
    /// </summary>
    public class BussinessName
    {
        [JsonProperty("com.sytario.guardian.api.mpi.entities.converters.CryptAttribute")]
        public Newtonsoft.Json.Linq.JToken Com_SytarioBussinessName { get; set; }

        public SecondToken SecondJToken { get; set; }

    }


    public class SecondToken
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
