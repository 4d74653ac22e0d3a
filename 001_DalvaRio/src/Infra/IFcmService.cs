namespace DalvaRio.Infra
{
    /// <summary>
    /// The push-messaging token of this install.
    /// </summary>
    public interface IFcmService
    {
        string GetFcmToken();
    }
}
