/*
 * Maps a user record onto typed properties under camelCase keys. The activation date arrives as
 * epoch milliseconds and becomes a DateTime through a nested converter used only by that property.
 * Members typed as object keep whatever JSON shape arrives. CurrentUser wraps one LoginUserInfo in
 * a public field.
 */
#region namespaces
using System;
using Newtonsoft.Json;
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {          
        public class LoginUser
        {
            [JsonProperty("username")]
            public string Username { get; set; }
            [JsonProperty("name")]
            public string Name { get; set; }
            [JsonProperty("uuid")]
            public string Uuid { get; set; }
            //"image":null,
            [JsonProperty("image")]
            public string Image { get; set; }
            //"imageProfile":null,
            [JsonProperty("imageProfile")]
            public string ImageProfile { get; set; }
            [JsonProperty("id")]
            public string Id { get; set; }
            [JsonProperty("domainUsed")]
            public string DomainUsed { get; set; }
            [JsonProperty("roleUsed")]
            public string RoleUsed { get; set; }
            [JsonProperty("registrantId")]
            public string RegistrantId { get; set; }
            /// <summary>
            /// DomainList, RoleList and MapOptionPermissionsAccess are typed as object, so Json.NET
            /// keeps the list or map as its own token types rather than a fixed class, and callers
            /// must inspect them.
            /// </summary>
            [JsonProperty("domainList")]
            public object DomainList { get; set; }
            //"roleList":[
            //"general_profile_access"
            //],
            [JsonProperty("roleList")]
            public object RoleList { get; set; }
            //"activationDate":1531338000000,
            [JsonProperty("activationDate")]
            [JsonConverter(typeof(EpochMillisecondsConverter))]
            public DateTime? ActivationDate { get; set; }
            [JsonProperty("nameReduced")]
            public string NameReduced { get; set; }
            [JsonProperty("ssoId")]
            public string SsoId { get; set; }
            [JsonProperty("ssoSource")]
            public string SsoSource { get; set; }
            [JsonProperty("imgProfileUrl")]
            public string ImgProfileUrl { get; set; }
            //"gender":null,
            [JsonProperty("gender")]
            public string Gender { get; set; }
            //"fileName":null,
            [JsonProperty("fileName")]
            public string FileName { get; set; }
            [JsonProperty("uuidPerson")]
            public string UuidPerson { get; set; }
            //"mapOptionPermissionsAccess":
            //{"general_profile_access":
            //["general_profile_access_facade","patient_deleted_record_recovery",
            //"general_profile_view","static_page_access"]}}
            [JsonProperty("mapOptionPermissionsAccess")]
            public object MapOptionPermissionsAccess { get; set; }

            /// <summary>
            /// Reads and writes a date as epoch milliseconds (UTC).
            /// </summary>
            private class EpochMillisecondsConverter : JsonConverter
            {
                /// <summary>
                /// Both conversion directions measure milliseconds from this UTC instant, so a
                /// value of 86400000 reads as exactly one day after it.
                /// </summary>
                private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                public override bool CanConvert(Type objectType)
                {
                    return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
                }

                public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
                {
                    // A JSON null yields null, which the nullable ActivationDate accepts.
                    if (reader.TokenType == JsonToken.Null) return null;
                    // If the reader has already parsed a date string into a DateTime token, that
                    // value is returned unchanged instead of being treated as a number.
                    if (reader.TokenType == JsonToken.Date) return (DateTime)reader.Value;
                    return Epoch.AddMilliseconds(Convert.ToDouble(reader.Value));
                }

                public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
                {
                    // A null value is written as JSON null.
                    if (value == null) { writer.WriteNull(); return; }
                    // Converts to UTC first so local times map to the same instant, then the cast
                    // drops the fractional part: 1.5 seconds after the epoch writes 1500, and
                    // 1500.9 ms also writes 1500.
                    writer.WriteValue((long)(((DateTime)value).ToUniversalTime() - Epoch).TotalMilliseconds);
                }
            }
        }
        public class CurrentUser
        {
            /// <summary>
            /// This is a public field, not a property; Json.NET still maps it under the name User.
            /// </summary>
            public LoginUserInfo User;
        }
    }
}
