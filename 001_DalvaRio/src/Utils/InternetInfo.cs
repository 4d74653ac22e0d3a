/*
 * Reports whether the device has internet access, and shows two-second toast messages about
 * losing, regaining or needing to check the connection.
 */
using Acr.UserDialogs;
using System;
using Xamarin.Essentials;

namespace DalvaRio.Utils
{
    public static class InternetInfo
    {
        /// <summary>
        /// Verify internet connection
        /// </summary>
        /// <returns></returns>
        public static bool HasInternet()
        {
            // Only NetworkAccess.Internet counts; constrained, local, none or unknown access all
            // return false.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                return true;
            else
                return false;
        }

        public static async void DisplayAlertNoConnection()
        {
            UserDialogs.Instance.Toast("Sem conexão a internet", TimeSpan.FromSeconds(2));
        }
        public static async void DisplayAlertRestoredConnection()
        {
            UserDialogs.Instance.Toast("Reconectado a internet", TimeSpan.FromSeconds(2));
        }
        public static async void DisplayAlertCheckYourConnection()
        {
            UserDialogs.Instance.Toast("Verifique sua internet e tente novamente", TimeSpan.FromSeconds(2));
        }

    }
}
