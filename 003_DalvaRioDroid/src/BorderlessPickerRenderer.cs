/*
 * Makes the Android picker look borderless on first attachment by clearing the native control's
 * background and zeroing margins and padding on the control and on the renderer view.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using DalvaRio.Droid;
using Xamarin.Forms.Platform.Android;

namespace DalvaRio.Droid
{
    public class BorderlessPickerRenderer : PickerRenderer
    {
        public static new void Init() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                Control.Background = null; // remove border line
                // One MarginLayoutParams copy with zero margins is shared by the renderer and the
                // control.
                ViewGroup.MarginLayoutParams layout = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                layout.SetMargins(0, 0, 0, 0);
                this.LayoutParameters = layout;
                Control.LayoutParameters = layout;
                Control.SetPadding(0, 0, 0, 0);
                this.SetPadding(0, 0, 0, 0);
            }
        }
    }
}
