/*
 * Describes a state record: acronym, name and IbgeCodeState, along with record ids, version
 * number, registrant and application-register details, all mapped by property name.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    public class StateInfo
    {

        public int ResourceId { get; set; }

        public int Id { get; set; }

        public int VersionNumber { get; set; }

        public string Uuid { get; set; }

        public string IdDomainAlternative { get; set; }

        public string RegistrantId { get; set; }

        public int Registrant { get; set; }

        public string Appliance { get; set; }

        public string ApplicationRegisterId { get; set; }

        /// <summary>
        /// SessionId, AccessTokenKey, Country and KeyWords are typed object, so Newtonsoft.Json
        /// keeps whatever JSON shape arrives untyped, and readers must inspect or cast it.
        /// </summary>
        public object SessionId { get; set; }

        public object AccessTokenKey { get; set; }

        public object Country { get; set; }

        public string Acronym { get; set; }

        public string Name { get; set; }

        public string IbgeCodeState { get; set; }

        public object KeyWords { get; set; }

    }
}
