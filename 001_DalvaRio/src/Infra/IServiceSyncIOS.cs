using System.Threading.Tasks;

namespace DalvaRio.Infra
{
    /// <summary>
    /// iOS synchronization: SyncIOS runs one synchronization and returns its SyncStatus as an int.
    /// </summary>
    public interface IServiceSyncIOS
    {
        Task<int> SyncIOS();
        Task StopService();
    }
}
