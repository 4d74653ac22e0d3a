/*
 * Groups a DependentItem with a display name, a description and a flag marking the responsible
 * person.
 */
using DalvaRio.Service.APIObjects;

namespace DalvaRio.Models
{
    public class PersonAttachment
    {
        public DependentItem DependentItem { get; set; }
        public string Name { get; set; }
        public bool IsResponsable { get; set; }
        public string Description { get; set; }
    }
}
