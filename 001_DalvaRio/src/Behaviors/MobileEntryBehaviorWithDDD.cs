using System.Linq;
using Xamarin.Forms;

namespace DalvaRio.Behaviors
{
    /// <summary>
    /// Masks a phone number with area code while it is typed: the first two digits go in
    /// parentheses, the rest is masked like MobileEntryBehavior, e.g. "(11) 91234-5678".
    /// </summary>
    public class MobileEntryBehaviorWithDDD : Behavior<Entry>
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
            var masked = Mask(e.NewTextValue);
            // Setting Text raises TextChanged again; the second pass finds the text already masked.
            if (entry.Text != masked)
                entry.Text = masked;
        }

        public static string Mask(string text)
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
