/*
 * Gathers a patient's names, identifiers, parentage, status, contacts, address, professional data,
 * genre and ethnicity into one object, with nested Identifier, Contact, Domain and UserIdentities
 * values.
 */
namespace DalvaRio.Service.APIObjects
{
    public class Patient
    {
        public string FullName { get; set; }
        public string SocialName { get; set; }
        public Identifier Idenifiers { get; set; }
        public string BirthDay { get; set; }
        public string MotherName { get; set; }
        public string RalationshipMother { get; set; }
        public string FatherName { get; set; }
        public string RalationshipFather { get; set; }
        public string InfoCode { get; set; }
        public string Status { get; set; }
        public string StatusCode { get; set; }
        public Contact Contacts { get; set; }
        public string CEP { get; set; }
        public string UF { get; set; }
        public string City { get; set; }
        public string District { get; set; }
        /// <summary>
        /// StreetType is an int while the other address parts are strings; unset, it is 0.
        /// </summary>
        public int StreetType { get; set; }
        public string Street { get; set; }
        public string Number { get; set; }
        public string Complement { get; set; }
        /// <summary>
        /// Getter-only constant: it always yields "patient" when read or serialized, and with no
        /// setter an incoming value cannot change it.
        /// </summary>
        public string PersonPatient { get { return "patient"; } }
        public string ProfessionalType { get; set; }
        public string ProfessionalName { get; set; }
        public Domain HealthProviderIdenti { get; set; }
        public string Genre { get; set; }
        public UserIdentities UserIdentities { get; set; }
        public string Ethnicity { get; set; }
    }
}
