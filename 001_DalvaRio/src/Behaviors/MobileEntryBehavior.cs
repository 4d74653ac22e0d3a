using System.Linq;
using Xamarin.Forms;

namespace DalvaRio.Behaviors
{
    /// <summary>
    /// Masks a mobile number without area code while it is typed: up to nine digits, written as
    /// "91234-5678" (eight digits as "1234-5678"). Anything that is not a digit is dropped.
    /// </summary>
    public class MobileEntryBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            var masked = ApplyMask(e.NewTextValue);
            // Setting Text raises TextChanged again; the second pass finds the text already masked.
            if (entry.Text != masked)
                entry.Text = masked;
        }

        protected virtual string ApplyMask(string text)
        {
            return Mask(text);
        }

        public static string Mask(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var digits = new string(text.Where(char.IsDigit).Take(9).ToArray());
            if (digits.Length <= 4)
                return digits;
            if (digits.Length <= 8)
                return $"{digits.Substring(0, 4)}-{digits.Substring(4)}";

            return $"{digits.Substring(0, 5)}-{digits.Substring(5)}";
        }
    }
}
