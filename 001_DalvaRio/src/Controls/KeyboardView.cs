using Xamarin.Forms;

namespace DalvaRio.Controls
{
    /// <summary>
    /// Stacks the bottom part of a form (its fields or its button bar) so that it stays above the
    /// soft keyboard. On Android the window itself resizes when the keyboard opens (App.xaml.cs),
    /// so the stack only has to lay out its children.
    /// </summary>
    public class KeyboardView : StackLayout
    {
        public KeyboardView()
        {
            Spacing = 0;
        }
    }
}
