/*
 * Turns a raw service reply into a T by peeling off wrappers. A quoted JSON string is unescaped, a
 * top-level array yields its second element, and a mapObjects member, when present, supplies the
 * payload instead of the outer object. SerializeToObject overwrites ResponseJson as it unwraps, so
 * the instance keeps the unwrapped text afterwards. ArrayResponse and Response describe the two
 * wrapper shapes it probes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class MapObject<T> where T : class, new()
    {
        public MapObject(string responseJson)
        {
            this.ResponseJson = responseJson;
        }
        public string ResponseJson { get; private set; }
        public T SerializeToObject()
        {
            var error = new JsonSerializerSettings
            {
                Error = delegate (object se, Newtonsoft.Json.Serialization.ErrorEventArgs ev)
                {
                    ev.ErrorContext.Handled = true;
                }
            };
            // Unescapes a reply sent as a quoted JSON string and removes outer quotes so it becomes
            // plain JSON; escapes inside values are kept.
            if (ResponseJson.StartsWith("\"") && ResponseJson.EndsWith("\"") && ResponseJson.Length > 1)
                ResponseJson = JsonConvert.DeserializeObject<string>(ResponseJson) ?? string.Empty;
            ResponseJson = ResponseJson.Trim('"');

            // Array replies use element 1. For [s, {"mapObjects":[a, b]}] the result comes from b,
            // and for [s, {...}] without mapObjects it comes from that second element itself.
            // Fewer than two elements makes lst[1] throw.
            if (ResponseJson.StartsWith("[") && ResponseJson.EndsWith("]"))
            {
                var lst = JsonConvert.DeserializeObject<List<object>>(ResponseJson, error);
                lst[1].ToString();
                var stringLst = JsonConvert.DeserializeObject<ArrayResponse>(lst[1].ToString(), error);

                if (stringLst.MapObjects == null)
                {
                    return JsonConvert.DeserializeObject<T>(lst[1].ToString(), error);
                }
                else
                {
                    return JsonConvert.DeserializeObject<T>(stringLst.MapObjects[1].ToString(), error);
                }

            }

            var response = JsonConvert.DeserializeObject<Response>(ResponseJson, error);

            if (response?.MapObjects != null)
                return JsonConvert.DeserializeObject<T>(response.MapObjects.ToString(), error);

            // This fallback uses default settings, so malformed members throw here instead of
            // being skipped as in the branches above.
            return JsonConvert.DeserializeObject<T>(ResponseJson, new JsonSerializerSettings());

        }
    }

    public class ArrayResponse
    {
        [JsonProperty("mapObjects")]
        public List<object> MapObjects { get; set; }
    }
    public class Response
    {
        [JsonProperty("mapObjects")]
        public object MapObjects { get; set; }
    }
}
