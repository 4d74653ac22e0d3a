using System;
using System.Collections.Generic;
using Android.OS;
using DalvaRio.Infra;
using DalvaRio.Models;
using Org.Json;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xamarin.Forms;

namespace DalvaRio.Droid.Infra
{
    /// <summary>
    /// Facebook sign-in bridge. MainActivity hands every activity result to _callbackManager, which
    /// brings the login result back here.
    /// </summary>
    public class FacebookManager : Java.Lang.Object, IFacebookManager, IFacebookCallback, GraphRequest.IGraphJSONObjectCallback
    {
        public Action<FacebookUser, string> _onLoginComplete;
        public ICallbackManager _callbackManager;

        public FacebookManager()
        {
            _callbackManager = CallbackManagerFactory.Create();
            LoginManager.Instance.RegisterCallback(_callbackManager, this);
        }

        public void Login(Action<FacebookUser, string> onLoginComplete)
        {
            _onLoginComplete = onLoginComplete;
            // Forms.Context must be the activity whose results come back through MainActivity.
            LoginManager.Instance.LogInWithReadPermissions((Android.App.Activity)Forms.Context, new List<string> { "public_profile", "email" });
        }

        public void Logout()
        {
            LoginManager.Instance.LogOut();
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            // The profile (id, name, e-mail and picture) is read with the new access token.
            var loginResult = result as LoginResult;
            var request = GraphRequest.NewMeRequest(loginResult.AccessToken, this);
            var parameters = new Bundle();
            parameters.PutString("fields", "id,name,email,picture.type(large)");
            request.Parameters = parameters;
            request.ExecuteAsync();
        }

        public void OnCompleted(JSONObject json, GraphResponse response)
        {
            if (json == null)
            {
                _onLoginComplete?.Invoke(null, "An error occured!");
                return;
            }

            // Without a picture the same placeholder as the Google sign-in is used.
            var picture = json.Has("picture")
                ? json.GetJSONObject("picture").GetJSONObject("data").GetString("url")
                : "https://profiles.example/imgs/profile-placeholder.jpg";

            _onLoginComplete?.Invoke(new FacebookUser(
                json.GetString("id"),
                AccessToken.CurrentAccessToken?.Token,
                json.OptString("name"),
                json.OptString("email"),
                picture),
                string.Empty);
        }

        public void OnCancel()
        {
            _onLoginComplete?.Invoke(null, "Canceled!");
        }

        public void OnError(FacebookException error)
        {
            _onLoginComplete?.Invoke(null, error.Message);
        }
    }
}
