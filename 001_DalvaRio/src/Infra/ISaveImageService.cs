namespace DalvaRio.Infra
{
    /// <summary>
    /// Pictures kept as files in the app's own folder, under a location sub-folder ("temp" by default).
    /// </summary>
    public interface ISaveImageService
    {
        byte[] GetPicture(string name, string location = "temp");
        void SavePicture(string name, byte[] data, string location = "temp");
    }
}
