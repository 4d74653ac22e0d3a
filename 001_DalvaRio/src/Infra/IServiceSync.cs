namespace DalvaRio.Infra
{
    /// <summary>
    /// Starts and stops the platform's background synchronization service.
    /// </summary>
    public interface IServiceSync
    {
        void StartService();
        void StopService();
    }
}
