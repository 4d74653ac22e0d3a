namespace DalvaRio.Infra
{
    /// <summary>
    /// Scales an encoded image to the given size and encodes it again.
    /// </summary>
    public interface IImageResizer
    {
        byte[] ResizeImage(byte[] imageData, float width, float height);
    }
}
