using Xamarin.Forms;

namespace DalvaRio.Controls
{
    /// <summary>
    /// A multi-line chat input; the platform renderer draws it without a border and lets it grow
    /// up to 15 lines.
    /// </summary>
    public class ChatEditor : Editor
    {
    }
}
