using System.Security.Cryptography;
using System.Text;

namespace DalvaRio.Helpers
{
    /// <summary>
    /// MD5 digest of a text (UTF-8), written as 32 lower-case hex digits.
    /// </summary>
    public static class Md5Helper
    {
        public static string Encode(string text)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
