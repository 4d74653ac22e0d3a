/*
 * Strips the Android date picker's native chrome when the renderer first attaches: the background
 * drawable, which draws the underline, is cleared, and margins and padding become zero on both the
 * native control and the renderer view.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using DalvaRio.Droid;
using Xamarin.Forms.Platform.Android;

namespace DalvaRio.Droid
{
    public class BorderlessDatePickerRenderer : DatePickerRenderer
    {
        /// <summary>
        /// Empty; calling it has no effect.
        /// </summary>
        public static new void Init() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                Control.Background = null; // remove border line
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
