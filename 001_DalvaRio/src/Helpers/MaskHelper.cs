using System.Linq;

namespace DalvaRio.Helpers
{
    /// <summary>
    /// Formats CPF and phone numbers for display. Input that does not have the expected number of
    /// digits is returned as it came.
    /// </summary>
    public static class MaskHelper
    {
        /// <summary>
        /// "12345678901" gives "123.456.789-01".
        /// </summary>
        public static string CpfMask(string cpf)
        {
            var digits = OnlyDigits(cpf);
            if (digits.Length != 11)
                return cpf;

            return $"{digits.Substring(0, 3)}.{digits.Substring(3, 3)}.{digits.Substring(6, 3)}-{digits.Substring(9, 2)}";
        }

        /// <summary>
        /// Area code in parentheses, then the number split by a dash: "11912345678" gives
        /// "(11) 91234-5678", "1133334444" gives "(11) 3333-4444". A leading country code 55 is
        /// dropped.
        /// </summary>
        public static string MobilePhoneMask2(string phone)
        {
            var digits = OnlyDigits(phone);
            if (digits.Length > 11 && digits.StartsWith("55"))
                digits = digits.Substring(2);

            if (digits.Length == 11)
                return $"({digits.Substring(0, 2)}) {digits.Substring(2, 5)}-{digits.Substring(7, 4)}";
            if (digits.Length == 10)
                return $"({digits.Substring(0, 2)}) {digits.Substring(2, 4)}-{digits.Substring(6, 4)}";

            return phone;
        }

        private static string OnlyDigits(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            return new string(text.Where(char.IsDigit).ToArray());
        }
    }
}
