/*
 * Extension that turns a Color into #AARRGGBB. Each 0–1 channel is scaled by 255 and truncated, so
 * R 1, G 0.5, B 0, A 1 becomes #FFFF7F00.
 */
using Xamarin.Forms;

namespace DalvaRio.Helpers
{
    public static class ColorHelper
    {
        public static string GetHexString(this Color color)
        {
            var red = (int)(color.R * 255);
            var green = (int)(color.G * 255);
            var blue = (int)(color.B * 255);
            var alpha = (int)(color.A * 255);
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", alpha, red, green, blue);
        }
    }
}
