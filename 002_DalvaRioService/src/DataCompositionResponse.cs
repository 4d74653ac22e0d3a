/*
 * Defines response shapes for stored compositions. BloodMatch carries only a composition uid,
 * while CompositionListItem holds the metadata of one listed composition plus its content as
 * PersonDailyHealthRequest objects, singly or as a list.
 */
#region namespaces
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {
        /// <summary>
        /// Blood match.
        /// </summary>
        public class BloodMatch
        {
            #region properties
            [JsonProperty("compositionUid")]
            public string CompositionUid { get; set; }
            #endregion
        }

        public class CompositionListItem
        {
			#region properties
            /// <summary>
            /// With no JsonProperty attributes, Json.NET matches these keys by property name and
            /// ignores case when reading.
            /// </summary>
            public string EhrId { get; set; }
            public string CompositionUuid { get; set; }
            public string CompositionId { get; set; }
            public string Namespace { get; set; }
            public string Version { get; set; }
            public string Status { get; set; }
            public string Content { get; set; }
            public string DateRegister { get; set; }
			public string StartTimeEvent { get; set; }
			public string EndTimeEvent { get; set; }
			public PersonDailyHealthRequest Composition { get; set; }
            public List<PersonDailyHealthRequest> ListOfCompositions { get; set; }
			#endregion
		}
    }
}
