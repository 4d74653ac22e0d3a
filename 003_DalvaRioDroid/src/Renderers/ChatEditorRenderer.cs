/*
 * Renders ChatEditor as a transparent, full-width, multiline EditText created once, caps it at 15
 * lines when the renderer property changes, and forces Forms to remeasure the element whenever the
 * renderer is invalidated.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.ComponentModel;
using DalvaRio.Controls;
using DalvaRio.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ChatEditor), typeof(ChatEditorRenderer))]
namespace DalvaRio.Droid.Renderers
{
    public class ChatEditorRenderer : ViewRenderer<ChatEditor, EditText>
    {
        private Context _context;
        private EditText _editText;

        public ChatEditorRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ChatEditor> e)
        {
            base.OnElementChanged(e);

            // Skips element swaps and detachment, so the native control is built only for the
            // first element.
            if (e.OldElement != null || Element == null)
            {
                return;
            }

            if (Control == null)
            {
                var editText = new EditText(_context);
                editText.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                editText.SetBackgroundResource(global::Android.Resource.Color.Transparent);
                // The multiline flag lets the text wrap onto several lines.
                editText.InputType = global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextFlagMultiLine;

                SetNativeControl(editText);
                _editText = editText;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // ToLower makes the match case-insensitive, so "Renderer" also matches.
            if (e.PropertyName.ToLower() == "renderer")
            {
                Control.SetMaxLines(15);
            }
        }

        public override void Invalidate()
        {
            // Looks up the non-public, parameterless InvalidateMeasure on Xamarin.Forms.View by
            // reflection and calls it on the element, so Forms recomputes the element's size.
            var measureMethod = typeof(Xamarin.Forms.View).GetMethod("InvalidateMeasure", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new Type[0], null);

            measureMethod.Invoke(Element, null);
        }
    }
}
