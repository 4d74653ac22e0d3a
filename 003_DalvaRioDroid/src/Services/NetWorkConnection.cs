/*
 * Reports whether the device has an active network. IsConnected keeps the result of the last
 * CheckNetWorkConnection call and stays false until that is called, so callers refresh it before
 * reading.
 */
using Activity = Android.App.Activity;
using DalvaRio.Infra;
using Context = Android.App.Application;
using Intent = Android.Content.Intent;
using ConnectivityManager = Android.Net.ConnectivityManager;

namespace DalvaRio.Droid.Services
{

    public class NetWorkConnection : INetWorkConnection
    {
        public bool IsConnected { get; set; }

        public void CheckNetWorkConnection()
        {
            // Context aliases Android.App.Application here, so Context.Context is the application
            // context.
            ConnectivityManager cm = (ConnectivityManager)Context.Context.GetSystemService(Context.ConnectivityService);
            var activeNetwork = cm.ActiveNetworkInfo;
            if (activeNetwork != null && activeNetwork.IsConnectedOrConnecting)
            {
                IsConnected = true;
            }
            else
            {
                IsConnected = false;
            }
        }
    }
}
