namespace DalvaRio.Infra
{
    /// <summary>
    /// Called with the picture once the camera returns one.
    /// </summary>
    public delegate void PictureTaken(PictureTakenEventArgs e);

    /// <summary>
    /// Takes one picture with the camera and hands it to the callback.
    /// </summary>
    public interface ICameraService
    {
        void TakePicture(PictureTaken pictureTaken);
    }
}
