namespace DalvaRio.Service.SSO
{
    /// <summary>
    /// An article shown on the article detail screen.
    /// </summary>
    public class ServiceDetail
    {
        public string ImageUrl { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }
    }
}
