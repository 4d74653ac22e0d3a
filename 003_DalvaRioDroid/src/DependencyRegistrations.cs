using DalvaRio.Droid;
using DalvaRio.Droid.Infra;
using DalvaRio.Droid.ServiceFcm;
using DalvaRio.Droid.Services;
using DrabeTo.Android.Framework.Services;
using Xamarin.Forms;

// The Android implementations that the shared code reaches through DependencyService.Get<I...>().
[assembly: Dependency(typeof(UserPreferences))]
[assembly: Dependency(typeof(VersionAndroid))]
[assembly: Dependency(typeof(InitializePedometer))]
[assembly: Dependency(typeof(InitializeSyncronization))]
[assembly: Dependency(typeof(StatusBar))]
[assembly: Dependency(typeof(FcmService))]
[assembly: Dependency(typeof(FileService))]
[assembly: Dependency(typeof(NetWorkConnection))]
[assembly: Dependency(typeof(SaveImageService))]
[assembly: Dependency(typeof(DalvaRio.Droid.Services.ImageResizer))]
[assembly: Dependency(typeof(BackButtonPressed))]
[assembly: Dependency(typeof(CameraService))]
[assembly: Dependency(typeof(GalleryImageService))]
[assembly: Dependency(typeof(GoogleManager))]
[assembly: Dependency(typeof(FacebookManager))]
