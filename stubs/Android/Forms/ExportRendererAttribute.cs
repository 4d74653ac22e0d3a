// Stands in for Xamarin.Forms.ExportRendererAttribute of Xamarin.Forms.Platform.Android: the [assembly: ExportRenderer]
// lines that tie a Forms element type to its Android renderer; Forms.Init registers them with Forms' registrar.
using System;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }

        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals)
        {
        }
    }
}
