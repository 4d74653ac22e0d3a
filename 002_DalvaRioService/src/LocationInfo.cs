/*
 * Holds address and coordinate data under camelCase keys, with every member kept as a string.
 */
#region namespaces
using Newtonsoft.Json;
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {               
        public class LocationInfo
        {            
            #region properties
            [JsonProperty("zipCode")]
            public string Zipcode { get; set; }
            /// <summary>
            /// The JSON keys are spelled latitud and longitud, so renaming the attribute would stop
            /// them from matching. Because the values stay text, no numeric parsing or range check
            /// happens here.
            /// </summary>
            [JsonProperty("latitud")]
            public string Latitud { get; set; }
            [JsonProperty("longitud")]
            public string Longitud { get; set; }
            [JsonProperty("stateIdAlternative")]
            public string StateIdAlternative { get; set; }
            [JsonProperty("streetComplement")]
            public string StreetComplement { get; set; }
            [JsonProperty("cityName")]
            public string CityName { get; set; }
            /// <summary>
            /// Sea level is also kept as text, so any unit or number format passes through
            /// unchanged.
            /// </summary>
            [JsonProperty("seaLevel")]
            public string SeaLevel { get; set; }
            [JsonProperty("streetNumber")]
            public string StreetNumber { get; set; }
            [JsonProperty("street")]
            public string Street { get; set; }
            [JsonProperty("neighborhood")]
            public string Neighborhood { get; set; }
            [JsonProperty("countryIdAlternative")]
            public string CountryIdAlternative { get; set; }
            [JsonProperty("description")]
            public string Description { get; set; }
			#endregion
		}
    }
}
