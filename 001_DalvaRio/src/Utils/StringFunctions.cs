/*
 * Normalises text for comparison and input filtering. Each method uppercases, applies Unicode
 * compatibility decomposition, then keeps only some character categories. The decomposition splits
 * accented letters into a base letter plus a combining mark, and drops the mark.
 */
using System.Globalization;
using System.Text;

namespace DalvaRio.Utils
{
    public class StringFunctions
    {
        public string RemoveAccents(string text)
        {
            text = text.ToUpper();

            // FormKD also maps compatibility forms, such as full-width digits, to their plain
            // equivalents.
            var normalizedString = text.Normalize(NormalizationForm.FormKD);
            var stringBuilder = new StringBuilder();

            // Keeps only uppercase letters and decimal digits, so "São Paulo-2" becomes
            // "SAOPAULO2".
            foreach (var c in normalizedString)
                switch (CharUnicodeInfo.GetUnicodeCategory(c))
                {
                    case UnicodeCategory.UppercaseLetter:
                    case UnicodeCategory.DecimalDigitNumber:
                        stringBuilder.Append(c);
                        break;
                }

            return stringBuilder.ToString();
        }

        public string RemoveAll(string text)
        {
            text = text.ToUpper();

            var normalizedString = text.Normalize(NormalizationForm.FormKD);
            var stringBuilder = new StringBuilder();

            foreach (var c in normalizedString)
                switch (CharUnicodeInfo.GetUnicodeCategory(c))
                {
                    case UnicodeCategory.UppercaseLetter:
                    case UnicodeCategory.DecimalDigitNumber:
                    // Keeping spaces is the only difference from RemoveAccents: "São Paulo-2"
                    // becomes "SAO PAULO2".
                    case UnicodeCategory.SpaceSeparator:
                        stringBuilder.Append(c);
                        break;
                }

            return stringBuilder.ToString();
        }

        public string EntryNumberOnly(string text)
        {
            text = text.ToUpper();

            var normalizedString = text.Normalize(NormalizationForm.FormKD);
            var stringBuilder = new StringBuilder();

            // Keeps decimal digits only, so "(21) 98765-4321" becomes "21987654321".
            foreach (var c in normalizedString)
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.DecimalDigitNumber)
                {
                    stringBuilder.Append(c);
                }

            return stringBuilder.ToString();
        }

    }
}
