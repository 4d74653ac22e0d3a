/*
 * Runs Google sign-in and trades the returned server auth code for OAuth tokens. The constructor
 * publishes itself as Instance and builds a GoogleApiClient asking for email, ID token, server
 * auth code and profile. Login stores the completion delegate and starts the sign-in activity with
 * request code 2. MainActivity sends that result to Instance.OnAuthCompletedAsync, which posts the
 * code to the token endpoint, builds a GoogleUser from the account and the token reply, and calls
 * the delegate. Failures and connection events report through the same delegate with a null user.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Auth.Api;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Runtime;
using DalvaRio.Droid;
using DalvaRio.Infra;
using DalvaRio.Models;
using DalvaRio.Service.Helpers;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace DalvaRio.Droid
{
    public class GoogleManager : Java.Lang.Object, IGoogleManager, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
    {
        /// <summary>
        /// Takes the user or null, plus a message; set by Login and read by every report path.
        /// </summary>
        public Action<GoogleUser, string> _onLoginComplete;
        public static GoogleManager Instance { get; private set; }
        public static GoogleApiClient _googleApiClient { get; set; }

        public GoogleManager()
        {
            // Each construction replaces Instance and the static client, so MainActivity reaches
            // the latest manager.
            Instance = this;

            GoogleSignInOptions gso = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn)
                .RequestEmail()
                .RequestIdToken("<removed>")
                .RequestServerAuthCode("<removed>")
                .RequestProfile()
                .Build();

            _googleApiClient = new GoogleApiClient.Builder(((MainActivity)Forms.Context).ApplicationContext)
                .AddConnectionCallbacks(this)
                .AddOnConnectionFailedListener(this)
                .AddApi(Auth.GOOGLE_SIGN_IN_API, gso)
                .AddScope(new Scope(Scopes.Profile))
                .Build();
        }

        public void Login(Action<GoogleUser, string> onLoginComplete)
        {
            _onLoginComplete = onLoginComplete;
            // The sign-in activity is started with request code 2, the code MainActivity matches
            // to route the result here.
            var signInIntent = Auth.GoogleSignInApi.GetSignInIntent(_googleApiClient);
            ((Android.App.Activity)Forms.Context).StartActivityForResult(signInIntent, 2);
            // Connect runs after the sign-in activity starts; OnConnected does nothing, while
            // suspension or failure reach the delegate.
            _googleApiClient.Connect();
        }

        public void Logout()
        {
            _googleApiClient.Disconnect();
        }

        public async Task OnAuthCompletedAsync(GoogleSignInResult result)
        {
            if (result.IsSuccess)
            {
                var account = result.SignInAccount;

                var client = new HttpClient();
                var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("code", account.ServerAuthCode),
                    new KeyValuePair<string, string>("client_id",  "<removed>"),
                    new KeyValuePair<string, string>("client_secret", "<removed>"),
                    new KeyValuePair<string, string>("redirect_uri", ""),
                    new KeyValuePair<string, string>("grant_type", "authorization_code"),
                    new KeyValuePair<string, string>("prompt", "consent"),
                    new KeyValuePair<string, string>("access_type", "offline")
                });

                var response = await Requests.RetryOnFault(() => client.PostAsync(DalvaRio.Service.Infra.DalvaRioConfiguration.ServerUrl("https://www.googleapis.com/oauth2/v4/token"), content), 2);


                var accessToken = "";
                var refreshToken = "";
                DateTime expiresAt = DateTime.Now;
                // On a failed response the user is still reported, with empty tokens and an expiry
                // of now.
                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();

                    accessToken = responseContent;
                    // Backslashes are stripped before parsing; expires_in is in seconds, so 3600
                    // puts expiresAt one hour past now.
                    accessToken = accessToken.Replace("\\", "");
                    var codeResult = JObject.Parse(accessToken);
                    expiresAt = DateTime.Now.AddSeconds((int)codeResult.SelectToken("expires_in"));


                    // refresh_token may be absent from the reply, in which case the empty string
                    // stays.
                    if (codeResult.ContainsKey("refresh_token"))
                    {
                        refreshToken = (string)codeResult.SelectToken("refresh_token");
                    }

                    accessToken = (string)codeResult.SelectToken("access_token");
                }

                _onLoginComplete?.Invoke(new GoogleUser
                {
                    Name = account.DisplayName,
                    Email = account.Email,
                    Picture = new Uri(account.PhotoUrl != null ? $"{account.PhotoUrl}" : "https://profiles.example/imgs/profile-placeholder.jpg"),
                    AccessToken = accessToken,
                    RefreshToken = refreshToken,
                    SsoId = account.Id,
                    SsoSource = "google",
                    ExpireTime = expiresAt
                }, 
                string.Empty);

                // Clears the client's selected account and reconnects, so a later Login asks for
                // an account again.
                await _googleApiClient.ClearDefaultAccountAndReconnect();

                content.Dispose();
                client = null;
                account = null;
                accessToken = null;
                refreshToken = null;
                return;
            }
            // Interrupted and canceled sign-ins give the same message; any other failure reports
            // null for both user and message.
            if (result.Status.IsInterrupted)
            {
                _onLoginComplete?.Invoke(null, "An error occured!");
                return;
            }
            if (result.Status.IsCanceled)
            {
                _onLoginComplete?.Invoke(null, "An error occured!");
                return;
            }
            _onLoginComplete?.Invoke(null, null);
        }

        public void OnConnected(Android.OS.Bundle connectionHint)
        {
        }

        public void OnConnectionSuspended(int cause)
        {
            // A suspended connection is reported to the delegate as a cancellation.
            _onLoginComplete?.Invoke(null, "Canceled!");
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
            _onLoginComplete?.Invoke(null, result.ErrorMessage);
        }
    }
}
