/*
 * Name and value pair read from the JSON keys name, value and valueText; ToString turns Name and
 * Value into a small JSON-style object text.
 */
using System;

using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class ValueInfoBase
    {

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        [JsonProperty(PropertyName = "valueText")]
        public string ValueText { get; set; }

        #region Methods


        /// <summary>
        /// Builds the text by concatenation. Name a with Value b gives {"name":"a","domain":"b"},
        /// Value b alone gives {"domain":"b"}, and both empty give {}. ValueText is never written.
        /// </summary>
        public override string ToString() {

            String result = String.Empty;

            if(!String.IsNullOrEmpty(Name)) {
                result += "\"name\":\"" + Name + "\"";
            }
            if(!String.IsNullOrEmpty(Value)) {
                // Adds a leading comma only when Name was written, so the text never starts with a
                // stray separator.
                result += ((String.IsNullOrEmpty(Name)) ? String.Empty : ",") + "\"domain\":\"" + Value + "\"";
            }

            return "{" + result + "}";

        }

        #endregion Methods

    }
}
