namespace DalvaRio.Infra
{
    /// <summary>
    /// Version name and build number of the installed app.
    /// </summary>
    public interface IAppVersion
    {
        string GetVersion();
        string GetBuild();
    }
}
