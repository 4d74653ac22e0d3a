/*
 * Help entry with a title, a description and its flag, a link and a page name.
 */
namespace DalvaRio.Models
{
    public class HelpItem
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public bool HasDescription { get; set; }
        public string Url { get; set; }
        public string Page { get; set; }
    }
}
