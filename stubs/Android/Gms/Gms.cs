// Stands in for Google Play services sign-in (Xamarin.GooglePlayServices.Auth / .Base / .Basement): the
// sign-in intent is answered by the stand-in device with its one account (AndroidHost.Account) and a fresh
// server auth code; GoogleApiClient connects on the main thread.
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Host;
using Android.OS;

namespace Android.Gms.Auth.Api
{
    public sealed class Auth : Java.Lang.Object
    {
        public static readonly global::Android.Gms.Common.Apis.Api GOOGLE_SIGN_IN_API = new global::Android.Gms.Common.Apis.Api("Auth.GOOGLE_SIGN_IN_API");

        public static readonly IGoogleSignInApi GoogleSignInApi = new SignInApi();

        sealed class SignInApi : Java.Lang.Object, IGoogleSignInApi
        {
            public Intent GetSignInIntent(GoogleApiClient client)
            {
                var intent = new Intent(GoogleSignInAccount.ActionSignIn);
                // Unlike Play services, whose sign-in intent carries the client's full sign-in
                // options, this stub passes on only whether a server auth code was requested. The
                // email, profile and ID token settings are dropped.
                intent.PutExtra(GoogleSignInAccount.ExtraServerAuthCodeRequested, client?.Options?.ServerClientId != null);
                return intent;
            }

            public GoogleSignInResult GetSignInResultFromIntent(Intent data)
            {
                var account = data?.GetExtra<GoogleSignInAccount>(GoogleSignInAccount.ExtraAccount);
                // In this stub, any intent without an account gives status 16 (canceled). Play
                // services can also report other codes, such as network or sign-in-required
                // failures.
                return account != null
                    ? new GoogleSignInResult(account, new Statuses(Statuses.Success))
                    : new GoogleSignInResult(null, new Statuses(Statuses.Canceled));
            }
        }
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    public interface IGoogleSignInApi
    {
        Intent GetSignInIntent(GoogleApiClient client);

        GoogleSignInResult GetSignInResultFromIntent(Intent data);
    }

    public class GoogleSignInOptions : Java.Lang.Object
    {
        public static readonly GoogleSignInOptions DefaultSignIn = new GoogleSignInOptions();

        internal bool Email;
        internal bool Profile;
        internal string IdTokenClientId;
        internal string ServerClientId;

        GoogleSignInOptions Copy() => (GoogleSignInOptions)MemberwiseClone();

        public class Builder : Java.Lang.Object
        {
            readonly GoogleSignInOptions options;

            public Builder(GoogleSignInOptions options)
            {
                this.options = options.Copy();
            }

            public Builder RequestEmail()
            {
                options.Email = true;
                return this;
            }

            public Builder RequestProfile()
            {
                options.Profile = true;
                return this;
            }

            /// <summary>
            /// The client id is stored here, but this stub's account has no ID token, unlike the
            /// Play services GoogleSignInAccount, which exposes IdToken.
            /// </summary>
            public Builder RequestIdToken(string serverClientId)
            {
                options.IdTokenClientId = serverClientId;
                return this;
            }

            public Builder RequestServerAuthCode(string serverClientId)
            {
                options.ServerClientId = serverClientId;
                return this;
            }

            public GoogleSignInOptions Build() => options.Copy();
        }
    }

    public class GoogleSignInAccount : Java.Lang.Object, IParcelable
    {
        internal const string ActionSignIn = "com.google.android.gms.auth.GOOGLE_SIGN_IN";
        internal const string ExtraAccount = "googleSignInAccount";
        internal const string ExtraServerAuthCodeRequested = "serverAuthCodeRequested";

        internal GoogleSignInAccount(StandInAccount account, bool withServerAuthCode)
        {
            Id = account.Id;
            DisplayName = account.Name;
            Email = account.Email;
            PhotoUrl = account.PhotoUrl == null ? null : Android.Net.Uri.Parse(account.PhotoUrl);
            if (withServerAuthCode)
                ServerAuthCode = "4/" + Convert.ToBase64String(RandomNumberGenerator.GetBytes(30)).Replace('+', '-').Replace('/', '_').TrimEnd('=');
        }

        public string Id { get; }

        public string DisplayName { get; }

        public string Email { get; }

        public Android.Net.Uri PhotoUrl { get; }

        public string ServerAuthCode { get; }
    }

    public class GoogleSignInResult : Java.Lang.Object
    {
        internal GoogleSignInResult(GoogleSignInAccount account, Statuses status)
        {
            SignInAccount = account;
            Status = status;
        }

        public bool IsSuccess => Status.IsSuccess;

        public GoogleSignInAccount SignInAccount { get; }

        public Statuses Status { get; }
    }
}

namespace Android.Gms.Common
{
    public sealed class Scopes
    {
        public const string Profile = "profile";
    }

    public class ConnectionResult : Java.Lang.Object
    {
        internal ConnectionResult(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
        internal Api(string name)
        {
            Name = name;
        }

        internal string Name { get; }
    }

    public class Scope : Java.Lang.Object
    {
        public Scope(string scopeUri)
        {
            ScopeUri = scopeUri;
        }

        internal string ScopeUri { get; }
    }

    public class Statuses : Java.Lang.Object
    {
        internal const int Success = 0;
        internal const int Interrupted = 14;
        internal const int Canceled = 16;

        internal Statuses(int statusCode)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }

        public bool IsSuccess => StatusCode == Success;

        public bool IsCanceled => StatusCode == Canceled;

        public bool IsInterrupted => StatusCode == Interrupted;
    }

    /// <summary>The result of a client call, awaitable as in the Xamarin binding.</summary>
    public class PendingResult : Java.Lang.Object
    {
        readonly Task<Statuses> task;

        internal PendingResult(Task<Statuses> task)
        {
            this.task = task;
        }

        public TaskAwaiter<Statuses> GetAwaiter() => task.GetAwaiter();
    }

    public abstract class GoogleApiClient : Java.Lang.Object
    {
        internal GoogleSignInOptions Options { get; set; }

        public abstract void Connect();

        public abstract void Disconnect();

        public abstract PendingResult ClearDefaultAccountAndReconnect();

        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);

            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public class Builder : Java.Lang.Object
        {
            readonly Client client = new Client();

            public Builder(Context context)
            {
            }

            public Builder AddConnectionCallbacks(IConnectionCallbacks listener)
            {
                client.Callbacks = listener;
                return this;
            }

            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener)
            {
                client.FailedListener = listener;
                return this;
            }

            public Builder AddApi(Api api, GoogleSignInOptions options)
            {
                client.Options = options;
                return this;
            }

            /// <summary>
            /// The scope is ignored here, while Play services adds it to the scopes the client
            /// requests.
            /// </summary>
            public Builder AddScope(Scope scope) => this;

            public GoogleApiClient Build() => client;
        }

        sealed class Client : GoogleApiClient
        {
            internal IConnectionCallbacks Callbacks;
            internal IOnConnectionFailedListener FailedListener;
            bool connected;

            public override void Connect()
            {
                // In this stub, connecting always succeeds and FailedListener is never called.
                // Play services can fail to connect and report it through OnConnectionFailed.
                UiThread.Post(() =>
                {
                    if (connected)
                        return;
                    connected = true;
                    Callbacks?.OnConnected(null);
                });
            }

            public override void Disconnect() => connected = false;

            /// <summary>Throws IllegalStateException on a client that is not connected, as Play services does.</summary>
            public override PendingResult ClearDefaultAccountAndReconnect()
            {
                if (!connected)
                    throw new Java.Lang.IllegalStateException("GoogleApiClient is not connected yet.");
                connected = false;
                Connect();
                return new PendingResult(Task.FromResult(new Statuses(Statuses.Success)));
            }
        }
    }
}
