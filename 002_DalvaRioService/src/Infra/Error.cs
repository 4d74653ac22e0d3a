namespace DalvaRio.Service.Infra
{
    /// <summary>
    /// A failed call. Description carries the body the server sent back.
    /// </summary>
    public class Error
    {
        public string Description { get; set; }
    }
}
