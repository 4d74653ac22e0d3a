/*
 * Describes a health operator with its names, uuid and list of agreements.
 */
#region namespaces
using System.Collections.Generic;
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {      
        public class HealthOperator
        {
            #region properties
            public string PopularName { get; set; }
            public string Name { get; set; }
            public List<AgreementHealth> AgreementHealth { get; set; }
            public string Uuid { get; set; }
            #endregion

            #region constructors
            /// <summary>
            /// Starts with an empty list, so agreements can be added or counted right after
            /// construction without a null check.
            /// </summary>
            public HealthOperator()
            {
				//Attributes.
                AgreementHealth = new List<AgreementHealth>();
			}
            #endregion
        }
    }
}
