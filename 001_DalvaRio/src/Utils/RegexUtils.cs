/*
 * Replaces the four listed br tag spellings with CRLF line breaks and returns an empty string for
 * null or empty input.
 */
using System.Text.RegularExpressions;

namespace DalvaRio.Utils
{
    public static class RegexUtils
    {
        public static string ReplaceBRWithNewline(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            var regex = new Regex(@"(<br />|<br/>|</ br>|</br>)");

            return regex.Replace(text, "\r\n");
        }
    }
}
