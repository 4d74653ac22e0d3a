/*
 * Acts as the base for composition requests whose JSON uses flat path-like keys, and builds that
 * JSON in ToString. ToString walks each element of Register and reads each property's attribute
 * constructor arguments as key templates. It then serializes the object itself with nulls dropped
 * and splices both parts into one object. Register must be non-null before ToString runs, because
 * its Count is read directly. Register is marked JsonIgnore, so it never appears in the output
 * itself.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using DalvaRio.Service.APIObjects;
using System.Reflection;

namespace DalvaRio.Service
{
    namespace APIObjects
    {
        public class CompositionBase
        {
            /// <summary>
            /// Registros suportados pelo Servico
            /// </summary>
            /// <value>The register.</value>
            [JsonIgnore]
            public List<Object> Register { get; set; }

            //Método Diferenciado para ignorar na serialização string CompositionBase.
            public override string ToString()
            {
                // Collects one "key": "value" pair per attribute argument of each non-null
                // property, each pair followed by a comma.
                string complementAttribute = string.Empty;
                // The loop index i is substituted into each key template, so an element's position
                // in Register becomes part of its key.
                for (int i = 0; i < Register.Count; i++)
                {
                    var properties = Register[i].GetType().GetRuntimeProperties();
                    foreach (PropertyInfo prop in properties)
                    {
                        var CostomAttributes = prop.CustomAttributes;
                        foreach (var a in CostomAttributes)
                        {
                            // Each constructor argument of each attribute yields its own pair, and
                            // attributes without constructor arguments add nothing.
                            foreach (CustomAttributeTypedArgument x in a.ConstructorArguments)
                            {
                                //obtem o valor do campo
                                object register = prop.GetValue(Register[i], null);                                
                                // Null values are skipped, so unset fields leave no key.
                                if (register != null)
                                {
									// x.Value serves as a format string with i as {0}. For
									// example, an argument "items:{0}/value" on element 2 whose
									// value is 5 gives "items:2/value": "5", and the value is
									// written through its ToString inside quotes.
									complementAttribute += "\"" + String.Format(x.Value.ToString(), i) + "\": \"" + register + "\",";
                                }
                            }
                        }
                    }
                }

                // Serializes the runtime type, so subclass properties appear too. The closing
                // brace is then trimmed so more pairs can follow.
                var series1 = JsonConvert.SerializeObject(this, Formatting.None,
                                                new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }).TrimEnd('}');
                complementAttribute = complementAttribute.TrimEnd(',');
                // Drops the trailing comma and joins the parts. For example, {"definitive":"x"
                // plus , plus "k:0": "v" plus } gives {"definitive":"x","k:0": "v"}.
                series1 = series1 + "," + complementAttribute + "}";
                return series1;
            }
            [JsonProperty("composer/external_ref/id/value")]
            public string UuidPerson { get; set; }
            [JsonProperty("composer/external_ref/namespace")]
            public string UuidDomain { get; set; }
            [JsonProperty("composer/external_ref/type")]
            public string RefType { get; set; }
            [JsonProperty("composer/external_ref/party_self")]
            public string PartySelf { get; set; }
            [JsonProperty("definitive")]
            public string LifeCycle { get; set; }
            [JsonProperty("eFormatTypeComposition")]
            public string JsonFormat { get; set; }
            /// <summary>
            /// The participation keys below are serialized only when set, because ToString ignores
            /// nulls.
            /// </summary>
            [JsonProperty("participation/function")]
            public string Function { get; set; }
            [JsonProperty("participation/mode/value")]
            public string ParticipantionMode { get; set; }
            [JsonProperty("participation/performer/external_ref/id")]
            public string UuidParticipantionPerson { get; set; }
            [JsonProperty("participation/performer/external_ref/namespace")]
            public string UuidParticipationDomain { get; set; }
            [JsonProperty("participation/performer/external_ref/type")]
            public string ParticipationRefType { get; set; }
            [JsonProperty("participation/time/lower/value")]
            public string BeginParticipationDate { get; set; }
            [JsonProperty("participation/time/upper/value")]
            public string FinaleParticipationDate { get; set; }
        }
    }
}
