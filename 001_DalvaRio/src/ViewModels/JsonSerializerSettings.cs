/*
 * Holds one untyped, settable NullValueHandling property and an empty constructor.
 */
namespace DalvaRio.ViewModels
{
    internal class JsonSerializerSettings
    {
        public object NullValueHandling { get; set; }

        public JsonSerializerSettings()
        {
        }
    }
}
