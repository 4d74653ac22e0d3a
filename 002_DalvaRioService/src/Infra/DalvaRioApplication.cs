using DalvaRio.Service.APIObjects;
using DalvaRio.Service.AsyncOff.Models;
using Xamarin.Forms;

namespace DalvaRio.Service.Infra
{
    /// <summary>
    /// Session state shared by the whole app: the logged user, its token, its person, EHR and
    /// group namespace, plus a few values the app computes once at start.
    /// </summary>
    public static class DalvaRioApplication
    {
        /// <summary>
        /// The token of the logged session, kept by UserHelper.UpdateAccessTokenInfo.
        /// </summary>
        public static AccessTokenInfo AccessTokenToLogin { get; set; }

        /// <summary>
        /// The logged user, kept by UserHelper.UpdateUserLogged.
        /// </summary>
        public static LoginUserInfo LoginUserInfo { get; set; }

        public static People People { get; set; }

        public static EHR EHRInfo { get; set; }

        public static string SubjectNamespace { get; set; }

        public static string FolderComposition { get; set; }

        /// <summary>
        /// The last timed request, stored by the services when DalvaRioConfiguration.IsDebug is on.
        /// </summary>
        public static SyncDataToAnalizeItemsList SyncDataToAnalizeItemsList { get; set; }

        /// <summary>
        /// True while a synchronisation runs.
        /// </summary>
        public static bool IsSync { get; set; }

        public static ImageSource UserPerfilImage { get; set; }

        public static string DeviceUuid { get; set; }

        public static string ApplicationRegisterVersion { get; set; }

        /// <summary>
        /// Font family names of the icon fonts, as App.xaml names them for Android.
        /// </summary>
        public static string FontAwesomeSolid { get; set; } = "FontAwesome5Solid.otf#Regular";

        public static string FontGoogleMaterial { get; set; } = "MaterialIcons-Regular.ttf#";
    }
}
