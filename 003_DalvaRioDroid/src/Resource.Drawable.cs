namespace DalvaRio.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            // The small icon of the step, sync and push notifications.
            public const int walkIconeNotification = 2130837983;
        }
    }
}
