using System;
using Xamarin.Essentials;

namespace DalvaRio.Service.Infra
{
    /// <summary>
    /// App-wide settings. The server setting comes from the environment variable DALVARIO_SERVER
    /// (e.g. http://127.0.0.1:5080): when it is set, every request goes to that server with the
    /// original host as the first path segment; unset, the code's own URLs are used.
    /// </summary>
    public static class DalvaRioConfiguration
    {
        private const string SERVER_VARIABLE = "DALVARIO_SERVER";

        /// <summary>
        /// When on, the services time each request and the app records its processes.
        /// </summary>
        public static bool IsDebug { get; set; }

        public static string Environment { get; set; } = "Production";

        /// <summary>
        /// The first place the phone found, kept so later pages skip the lookup.
        /// </summary>
        public static Placemark MyFirstLocalization { get; set; }

        /// <summary>
        /// Rewrites an absolute URL for the server setting: "https://host/path?q" becomes
        /// DALVARIO_SERVER + "/host/path?q". The URL comes back unchanged when the setting is unset
        /// or the text has no scheme.
        /// </summary>
        public static string ServerUrl(string url)
        {
            var server = System.Environment.GetEnvironmentVariable(SERVER_VARIABLE);
            if (string.IsNullOrEmpty(server) || url == null)
                return url;

            var schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd < 0)
                return url;

            return server.TrimEnd('/') + "/" + url.Substring(schemeEnd + 3);
        }
    }
}
