// Stands in for XamEffects.Commands (XamEffects): attached Tap and LongTap commands for any view. A view given a
// Tap command gets a tap gesture that executes it; a LongTap command is held on the view, and RaiseLongTap
// executes it as a long press would.
using System.Windows.Input;
using Xamarin.Forms;

namespace XamEffects
{
    public static class Commands
    {
        public static readonly BindableProperty TapProperty =
            BindableProperty.CreateAttached("Tap", typeof(ICommand), typeof(Commands), null, propertyChanged: OnTapChanged);

        public static readonly BindableProperty LongTapProperty =
            BindableProperty.CreateAttached("LongTap", typeof(ICommand), typeof(Commands), null);

        private static readonly BindableProperty TapGestureProperty =
            BindableProperty.CreateAttached("TapGesture", typeof(TapGestureRecognizer), typeof(Commands), null);

        public static void SetTap(BindableObject view, ICommand value)
        {
            view.SetValue(TapProperty, value);
        }

        public static ICommand GetTap(BindableObject view)
        {
            return (ICommand)view.GetValue(TapProperty);
        }

        public static void SetLongTap(BindableObject view, ICommand value)
        {
            view.SetValue(LongTapProperty, value);
        }

        public static ICommand GetLongTap(BindableObject view)
        {
            return (ICommand)view.GetValue(LongTapProperty);
        }

        /// <summary>A long press on the view: executes its LongTap command, if any. Returns whether one ran.</summary>
        public static bool RaiseLongTap(BindableObject view)
        {
            var command = GetLongTap(view);
            if (command == null || !command.CanExecute(null))
                return false;
            command.Execute(null);
            return true;
        }

        private static void OnTapChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view))
                return;
            var gesture = (TapGestureRecognizer)view.GetValue(TapGestureProperty);
            if (gesture == null)
            {
                gesture = new TapGestureRecognizer();
                view.SetValue(TapGestureProperty, gesture);
            }
            gesture.Command = (ICommand)newValue;
            if (newValue == null)
                view.GestureRecognizers.Remove(gesture);
            else if (!view.GestureRecognizers.Contains(gesture))
                view.GestureRecognizers.Add(gesture);
        }
    }
}
