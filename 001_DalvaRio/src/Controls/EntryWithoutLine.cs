using Xamarin.Forms;

namespace DalvaRio.Controls
{
    /// <summary>
    /// An Entry drawn without its underline; the platform renderer removes the line.
    /// </summary>
    public class EntryWithoutLine : Entry
    {
    }
}
