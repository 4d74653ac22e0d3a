/*
 * Replaces every Picker's Android renderer with one that drops the native background and zeros
 * margins and padding, so the picker sits flush in its layout.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using DalvaRio.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Views.ViewGroup;

[assembly: ExportRenderer(typeof(Picker), typeof(BorderlessPickerRenderer))]
namespace DalvaRio.Droid.Renderers
{
    public class BorderlessPickerRenderer : PickerRenderer
    {
        public static void Init() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                Control.Background = null;
                // One margin object, copied from the control's current layout, is given to both
                // the renderer view and the control.
                var param = new MarginLayoutParams(Control.LayoutParameters);
                param.SetMargins(0, 0, 0, 0);
                LayoutParameters = param;
                Control.LayoutParameters = param;
                Control.SetPadding(0, 0, 0, 0);
                SetPadding(0, 0, 0, 0);
            }
        }
    }
}
