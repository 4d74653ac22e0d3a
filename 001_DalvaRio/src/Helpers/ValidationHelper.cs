using System.Text.RegularExpressions;

namespace DalvaRio.Helpers
{
    public static class ValidationHelper
    {
        /// <summary>
        /// A name, one @ and a domain with at least one dot, without spaces. Null or empty is not
        /// valid.
        /// </summary>
        public static bool EmailIsValid(string email)
        {
            if (string.IsNullOrEmpty(email))
                return false;

            return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
