/*
 * Holds a city record with no JsonProperty attributes, so Json.NET matches keys by property name,
 * ignoring case when reading.
 */
#region namespaces
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {               
        
        public class CityInfo
        {
            #region properties
            /// <summary>
            /// The int members need numeric JSON values, and a JSON null for any of them fails
            /// deserialization.
            /// </summary>
            public int ResourceId { get; set; }
            public string ApplicationRegisterVersion { get; set; }
            public string TimezoneId { get; set; }
            public string TimezoneOffset { get; set; }
            public int Id { get; set; }
            public int VersionNumber { get; set; }
            public string DateRegister { get; set; }
            public string Uuid { get; set; }
            public string IdDomainAlternative { get; set; }
            public string RegistrantId { get; set; }
            public int Registrant { get; set; }
            public string Appliance { get; set; }
            public string ApplicationRegisterId { get; set; }
            /// <summary>
            /// SessionId, AccessTokenKey and keyWords are typed as object, so they accept any JSON
            /// shape and leave it to the caller to inspect.
            /// </summary>
            public object SessionId { get; set; }
            public object AccessTokenKey { get; set; }
            public string CountryAcronym { get; set; }
            public string StateAcronym { get; set; }
            public string Name { get; set; }
            public string Region { get; set; }
            public int IbgeCode { get; set; }
            public string PopularName { get; set; }
            public string Notes { get; set; }
            public object keyWords { get; set; }
            #endregion
        }
    }
}
