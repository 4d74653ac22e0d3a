namespace DalvaRio.Infra
{
    /// <summary>
    /// Called with the image once the user picks one.
    /// </summary>
    public delegate void ImageSelected(ImageSourceEventArgs e);

    /// <summary>
    /// Lets the user pick one image from the gallery and hands it to the callback.
    /// </summary>
    public interface IGalleryImageService
    {
        void SelectImage(ImageSelected imageSelected);
    }
}
