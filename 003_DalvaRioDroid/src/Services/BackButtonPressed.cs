/*
 * Android back-button service: FinishApp closes the activity held as the Forms context.
 */
using Android.App;
using DalvaRio.Infra;
using Xamarin.Forms;

namespace DalvaRio.Droid.Services
{
    class BackButtonPressed : IBackButtonPressed
    {
        public void FinishApp()
        {
            (Xamarin.Forms.Forms.Context as MainActivity).Finish();
        }
    }
}
