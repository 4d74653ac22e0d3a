/*
 * Holds one service entry with area, name, description, type, category, groups and macro type as
 * strings; Homecare is a string, not a flag.
 */
namespace DalvaRio.Service.APIObjects
{
    public class ProfessionalServices
    {
        public string ServiceArea { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Homecare { get; set; }

        public string Type { get; set; }

        public string Category { get; set; }

        public string Uuid { get; set; }

        public string ProfessionalGroup { get; set; }

        public string ProfessionGroup { get; set; }

        public string ServiceTypeMacro { get; set; }

        public string GroupOrder { get; set; }

        /// <summary>
        /// Id is the only non-string member and reads 0 when absent.
        /// </summary>
        public int Id { get; set; }
    }
}
