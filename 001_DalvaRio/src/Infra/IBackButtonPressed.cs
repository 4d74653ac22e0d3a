namespace DalvaRio.Infra
{
    /// <summary>
    /// Closes the app when the back button leaves the home page.
    /// </summary>
    public interface IBackButtonPressed
    {
        void FinishApp();
    }
}
