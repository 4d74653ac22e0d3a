using System.Linq;

namespace DalvaRio.Behaviors
{
    /// <summary>
    /// Masks a phone number with area code while it is typed: the first two digits go in
    /// parentheses, the rest is masked like MobileEntryBehavior, e.g. "(11) 91234-5678".
    /// </summary>
    public class MobileEntryBehaviorWithDDD : MobileEntryBehavior
    {
        protected override string ApplyMask(string text)
        {
            return Mask(text);
        }

        public static new string Mask(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var digits = new string(text.Where(char.IsDigit).Take(11).ToArray());
            if (digits.Length <= 2)
                return digits;

            return $"({digits.Substring(0, 2)}) {MobileEntryBehavior.Mask(digits.Substring(2))}";
        }
    }
}
