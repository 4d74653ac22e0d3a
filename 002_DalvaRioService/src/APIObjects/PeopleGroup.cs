/*
 * Maps a people group record whose name and date fields arrive as lists of BusinessNameElement.
 * Each element is either a plain string or a BusinessNameClass object carrying value, attribute
 * and class name. ValueTimestamp and BusinessNameElement are two-way holders: each implicit
 * conversion sets one field and leaves the other at its default, so callers test which one is set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PeopleGroup
    {
        [JsonProperty("resourceId")]
        public long ResourceId { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("versionNumber")]
        public long VersionNumber { get; set; }

        /// <summary>
        /// Guid and long members are non-nullable: absent keys leave Guid.Empty or 0, and a JSON
        /// null for them throws on deserialization.
        /// </summary>
        [JsonProperty("uuid")]
        public Guid Uuid { get; set; }

        [JsonProperty("idDomainAlternative")]
        public string IdDomainAlternative { get; set; }

        [JsonProperty("registrantId")]
        public Guid RegistrantId { get; set; }

        /// <summary>
        /// Registrant and SessionId are object, so any JSON shape passes through untyped.
        /// </summary>
        [JsonProperty("registrant")]
        public object Registrant { get; set; }

        [JsonProperty("appliance")]
        public string Appliance { get; set; }

        [JsonProperty("applicationRegisterId")]
        public string ApplicationRegisterId { get; set; }

        [JsonProperty("sessionId")]
        public object SessionId { get; set; }

        [JsonProperty("accessTokenKey")]
        public Guid AccessTokenKey { get; set; }

        /// <summary>
        /// Name, BusinessName and both group dates share this element list type, so the dates are
        /// not parsed into DateTime here.
        /// </summary>
        [JsonProperty("name")]
        public List<BusinessNameElement> Name { get; set; }

        [JsonProperty("businessName")]
        public List<BusinessNameElement> BusinessName { get; set; }

        [JsonProperty("dateCreationGroup")]
        public List<BusinessNameElement> DateCreationGroup { get; set; }

        [JsonProperty("dateClosureGroup")]
        public List<BusinessNameElement> DateClosureGroup { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }

    public class BusinessNameClass
    {
        [JsonProperty("versionCrypt")]
        public string VersionCrypt { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        /// <summary>
        /// List&lt;object&gt; keeps each timestamp entry as whatever JSON value arrived, number or
        /// text.
        /// </summary>
        [JsonProperty("valueTimestamp")]
        public List<object> ValueTimestamp { get; set; }

        [JsonProperty("attribute")]
        public string Attribute { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }
    }

    public struct ValueTimestamp
    {
        public long? Integer;
        public string String;

        public static implicit operator ValueTimestamp(long Integer)
        {
            return new ValueTimestamp { Integer = Integer };
        }

        public static implicit operator ValueTimestamp(string String)
        {
            return new ValueTimestamp { String = String };
        }
    }
    /// <summary>
    /// Example: BusinessNameElement e = "abc" sets String to "abc" and leaves BusinessNameClass
    /// null; converting a null BusinessNameClass leaves both fields null.
    /// </summary>
    public struct BusinessNameElement
    {
        public BusinessNameClass BusinessNameClass;
        public string String;

        public static implicit operator BusinessNameElement(BusinessNameClass BusinessNameClass)
        {
            return new BusinessNameElement { BusinessNameClass = BusinessNameClass };
        }

        public static implicit operator BusinessNameElement(string String)
        {
            return new BusinessNameElement { String = String };
        }
    }
}
