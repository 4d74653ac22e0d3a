// Stands in for the Facebook SDK for Android (Xamarin.Facebook.Android): LoginManager starts the Facebook login
// activity, which the stand-in device answers with its one account (AndroidHost.Account) and a fresh access
// token; the result reaches the app's ICallbackManager through Activity.OnActivityResult, as with the SDK.
// GraphRequest.NewMeRequest answers the account's id, name, e-mail and picture.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Xamarin.Facebook.Login;

namespace Xamarin.Facebook
{
    public interface ICallbackManager
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public interface IFacebookCallback
    {
        void OnCancel();

        void OnError(FacebookException error);

        void OnSuccess(Java.Lang.Object result);
    }

    public class FacebookException : Java.Lang.RuntimeException
    {
        public FacebookException(string message) : base(message)
        {
        }
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() => new CallbackManager();
    }

    sealed class CallbackManager : Java.Lang.Object, ICallbackManager
    {
        internal IFacebookCallback Callback;

        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode != LoginManager.RequestCode || Callback == null)
                return false;
            var token = data?.GetExtra<AccessToken>(LoginManager.ExtraAccessToken);
            if (resultCode == (int)Result.Ok && token != null)
            {
                AccessToken.CurrentAccessToken = token;
                Callback.OnSuccess(new LoginResult(token));
            }
            else if (resultCode == (int)Result.Canceled)
                Callback.OnCancel();
            else
                Callback.OnError(new FacebookException("Login failed"));
            return true;
        }
    }

    public class AccessToken : Java.Lang.Object, IParcelable
    {
        internal AccessToken(string token, string userId)
        {
            Token = token;
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string Token { get; }

        public string UserId { get; }
    }

    public class GraphResponse : Java.Lang.Object
    {
        internal GraphResponse(Org.Json.JSONObject json)
        {
            JSONObject = json;
        }

        public Org.Json.JSONObject JSONObject { get; }
    }

    public class GraphRequest : Java.Lang.Object
    {
        readonly AccessToken token;
        readonly IGraphJSONObjectCallback callback;

        GraphRequest(AccessToken token, IGraphJSONObjectCallback callback)
        {
            this.token = token;
            this.callback = callback;
        }

        public Bundle Parameters { get; set; }

        public interface IGraphJSONObjectCallback
        {
            void OnCompleted(Org.Json.JSONObject json, GraphResponse response);
        }

        public static GraphRequest NewMeRequest(AccessToken accessToken, IGraphJSONObjectCallback callback) => new GraphRequest(accessToken, callback);

        /// <summary>Answers the fields asked for ("fields" parameter; default id,name) of the signed-in account on the main thread.</summary>
        public void ExecuteAsync()
        {
            // Name, e-mail and picture always come from the host's account and only the id from
            // the token, so any token, even null, is answered; the SDK sends the request to the
            // Graph API for the token's user and reports an error when that fails.
            var account = AndroidHost.Account;
            var fields = (Parameters?.GetString("fields") ?? "id,name").Split(',');
            var me = new JsonObject();
            foreach (var raw in fields)
            {
                var field = raw.Trim();
                if (field == "id")
                    me["id"] = token?.UserId;
                else if (field == "name")
                    me["name"] = account.Name;
                else if (field == "email")
                    me["email"] = account.Email;
                else if (field.StartsWith("picture") && account.PhotoUrl != null)
                    me["picture"] = new JsonObject { ["data"] = new JsonObject { ["url"] = account.PhotoUrl } };
            }
            var json = new Org.Json.JSONObject(me);
            UiThread.Post(() => callback?.OnCompleted(json, new GraphResponse(json)));
        }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        internal LoginResult(AccessToken accessToken)
        {
            AccessToken = accessToken;
        }

        public AccessToken AccessToken { get; }
    }

    public class LoginManager : Java.Lang.Object
    {
        internal const int RequestCode = 64206;
        internal const string ActionLogin = "com.facebook.FacebookActivity";
        internal const string ExtraAccessToken = "com.facebook.LoginFragment:Result";

        static readonly LoginManager instance = new LoginManager();

        LoginManager()
        {
        }

        public static LoginManager Instance => instance;

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            if (callbackManager is CallbackManager manager)
                manager.Callback = callback;
        }

        /// <summary>
        /// The permissions are ignored here and the answered token carries none; the SDK asks the
        /// user for them and records the granted ones on the token.
        /// </summary>
        public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions)
            => activity.StartActivityForResult(new Intent(ActionLogin), RequestCode);

        public void LogOut() => AccessToken.CurrentAccessToken = null;

        internal static Intent Answer(StandInAccount account)
        {
            var token = "EAAB" + Convert.ToBase64String(RandomNumberGenerator.GetBytes(60)).Replace('+', 'x').Replace('/', 'y').TrimEnd('=');
            var data = new Intent();
            data.PutExtra(ExtraAccessToken, new AccessToken(token, account.Id));
            return data;
        }
    }
}

namespace Org.Json
{
    public class JSONObject : Java.Lang.Object
    {
        readonly JsonObject json;

        internal JSONObject(JsonObject json)
        {
            this.json = json;
        }

        public bool Has(string name) => json.ContainsKey(name) && json[name] != null;

        /// <summary>Throws JSONException when the name is missing, as org.json does.</summary>
        public string GetString(string name)
        {
            if (!Has(name))
                throw new JSONException("No value for " + name);
            return json[name].ToString();
        }

        public string OptString(string name) => Has(name) ? json[name].ToString() : "";

        public JSONObject GetJSONObject(string name)
        {
            if (Has(name) && json[name] is JsonObject inner)
                return new JSONObject(inner);
            throw new JSONException("No value for " + name);
        }

        public override string ToString() => json.ToJsonString();
    }

    public class JSONException : Java.Lang.Exception
    {
        public JSONException(string message) : base(message)
        {
        }
    }
}
