/*
 * Reads only a reply's Exception key, exposing it as ExceptionInfo.
 */
using Newtonsoft.Json;
using System;

namespace DalvaRio.Service.APIObjects
{
    public class HashMapInfo
    {
        [JsonProperty(PropertyName = "Exception")]
        public string ExceptionInfo { get; set; }
    }
}
