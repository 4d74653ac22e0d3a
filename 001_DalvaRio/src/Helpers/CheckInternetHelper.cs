/*
 * Watches network state and shows short toasts. CheckInternetOverTime announces only changes
 * between connected and disconnected, using the static check flag to remember the last state it
 * announced. InternetOk gives a one-off answer and shows nothing, and NoConnection shows a fixed
 * prompt. Each call resolves INetWorkConnection through DependencyService and calls
 * CheckNetWorkConnection before it reads IsConnected. Both methods read IsConnected the same way
 * on each platform, so a change to that reading in one method must also be made in the other.
 */
using System;
using Acr.UserDialogs;
using DalvaRio.Infra;
using Xamarin.Forms;

namespace DalvaRio.Helpers
{
    public static class CheckInternetHelper
    {
        /// <summary>
        /// True while the last announced state is connected. It starts true, so a first
        /// disconnected reading shows a toast and a first connected reading shows none.
        /// </summary>
        static bool check = true;

        /// <summary>
        /// Meant to be called repeatedly. It flips check only when the reading differs from check,
        /// so repeated readings of one state stay silent: disconnected, disconnected, connected
        /// gives one disconnected toast and then one reconnected toast.
        /// </summary>
        public static void CheckInternetOverTime()
        {
            DalvaRio.Infra.INetWorkConnection netWorkConnection = DependencyService.Get<DalvaRio.Infra.INetWorkConnection>();

            netWorkConnection.CheckNetWorkConnection();

            // On iOS a true IsConnected takes the disconnected path, the reverse of the other
            // branch.
            if(Device.RuntimePlatform == Device.iOS)
            {
                if (netWorkConnection.IsConnected)
                {
                    if (check == true)
                    {
                        UserDialogs.Instance.Toast("Sem conexão com a internet", TimeSpan.FromSeconds(3));
                        check = false;
                    }
                }
                else
                {
                    if (check == false)
                    {
                        UserDialogs.Instance.Toast("Reconectado", TimeSpan.FromSeconds(3));
                        check = true;
                    }
                }
            }
            else
            {
                if (netWorkConnection.IsConnected == false)
                {
                    if (check == true)
                    {
                        UserDialogs.Instance.Toast("Sem conexão com a internet", TimeSpan.FromSeconds(3));
                        check = false;
                    }
                }
                else
                {
                    if (check == false)
                    {
                        UserDialogs.Instance.Toast("Reconectado", TimeSpan.FromSeconds(3));
                        check = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the verdict that CheckInternetOverTime treats as connected, without changing
        /// check or showing a toast.
        /// </summary>
        public static bool InternetOk()
        {
            DalvaRio.Infra.INetWorkConnection netWorkConnection = DependencyService.Get<DalvaRio.Infra.INetWorkConnection>();

            netWorkConnection.CheckNetWorkConnection();

            if (Device.RuntimePlatform == Device.iOS)
            {
                if (netWorkConnection.IsConnected)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (netWorkConnection.IsConnected == false)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

        }

        public static void NoConnection()
        {
            UserDialogs.Instance.Toast("Por favor verifique sua conexão", TimeSpan.FromSeconds(3));
        }
    }
}
