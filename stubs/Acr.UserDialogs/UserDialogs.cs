// Stands in for Acr.UserDialogs.UserDialogs (Acr.UserDialogs): the entry point of the dialogs.
namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        private static IUserDialogs _instance;

        /// <summary>The dialogs; replaceable (tests may set their own).</summary>
        public static IUserDialogs Instance
        {
            get => _instance ?? (_instance = new UserDialogsImpl());
            set => _instance = value;
        }

        /// <summary>Where toasts, loading and progress go: the platform sets its hooks here.</summary>
        public static UserDialogsPlatform Platform { get; } = new UserDialogsPlatform();
    }
}
