using DalvaRio.Helpers;
using Xamarin.Forms;

namespace DrabeTo.Framework.Behaviours
{
    /// <summary>
    /// Shows the entry's text in red while it is not a valid e-mail address, and in its own colour
    /// again once it is (an empty entry is not marked).
    /// </summary>
    public class EmailValidatorBehavior : Behavior<Entry>
    {
        Color _validColor;

        protected override void OnAttachedTo(Entry entry)
        {
            _validColor = entry.TextColor;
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
            var isValid = string.IsNullOrEmpty(e.NewTextValue) || ValidationHelper.EmailIsValid(e.NewTextValue.Trim());
            entry.TextColor = isValid ? _validColor : Color.Red;
        }
    }
}
