/*
 * Describes a kind of file by name, type string, icon and uri.
 */
namespace DalvaRio.Models
{
    public class TypeOfArchive
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string IconItem { get; set; }
        public string Uri { get; set; }
    }
}
