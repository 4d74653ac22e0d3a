// Stands in for Prism.AppModel (Prism.Forms). The app imports the namespace only.
namespace Prism.AppModel
{
    public interface IApplicationLifecycleAware
    {
        void OnResume();

        void OnSleep();
    }
}
