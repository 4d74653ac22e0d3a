/*
 * Adds no members; every member comes from ValueInfoBase.
 */
#region namespaces
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {               
        public class Domain : ValueInfoBase
        {
        }
    }
}
