/*
 * Holds one health agreement's names, uuid and alternative ids; with no JsonProperty attributes,
 * Json.NET matches its keys by property name.
 */
#region namespaces
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {               
        public class AgreementHealth
        {
            #region properties
            public string Name { get; set; }
            public string Uuid { get; set; }
            public string IdAlternative { get; set; }
            public string UnattachedToHealthOperator { get; set; }
            public string FullName { get; set; }
            #endregion
        }
    }
}
