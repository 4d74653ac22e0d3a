/*
 * Holds one city record as a flat set of settable properties: identity and versioning fields such
 * as ResourceId, Id, VersionNumber and Uuid, registration and session fields, and then the place
 * itself by country and state acronym, name, region and IbgeCode. There are no attributes or
 * logic, so the serialized names are the property names as written.
 */
namespace DalvaRio.Service.APIObjects
{
    public class CitiesWithPartners
    {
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
        public string SessionId { get; set; }
        public string AccessTokenKey { get; set; }
        public string CountryAcronym { get; set; }
        public string StateAcronym { get; set; }
        public string Name { get; set; }
        public string Region { get; set; }
        public string IbgeCode { get; set; }
        public string Notes { get; set; }
        public string KeyWords { get; set; }
    }
}
