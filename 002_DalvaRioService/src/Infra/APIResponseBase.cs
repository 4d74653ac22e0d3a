namespace DalvaRio.Service.Infra
{
    /// <summary>
    /// Result of one server call: Response holds the payload when the call succeeded, Error holds
    /// the server's answer when it did not. Exactly one of them is set.
    /// </summary>
    public class APIResponseBase<T>
    {
        public T Response { get; set; }

        public Error Error { get; set; }
    }
}
