/*
 * Holds one professional contact as type, uuid and value strings.
 */
namespace DalvaRio.Service.APIObjects
{
    public class ProfessionalContacts
    {
        public string Type { get; set; }

        public string Uuid { get; set; }

        public string Value { get; set; }
    }
}
