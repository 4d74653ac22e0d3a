namespace DalvaRio.Infra
{
    /// <summary>
    /// IsConnected holds the result of the last CheckNetWorkConnection.
    /// </summary>
    public interface INetWorkConnection
    {
        bool IsConnected { get; set; }
        void CheckNetWorkConnection();
    }
}
