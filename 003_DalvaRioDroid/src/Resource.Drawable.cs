namespace DalvaRio.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            // The small icon of the step, sync and push notifications. Its id is the drawable id that
            // MyMessagingService passes as a number, so both name the same icon.
            public const int walkIconeNotification = 2130837983;
        }
    }
}
