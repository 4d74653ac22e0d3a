namespace DalvaRio.Infra
{
    /// <summary>
    /// Starts and stops the platform's step-counting service.
    /// </summary>
    public interface IPedometer
    {
        bool StartService();
        void StopService();
    }
}
