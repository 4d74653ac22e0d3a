using System;
using Xamarin.Forms;

namespace DalvaRio.Utils
{
    /// <summary>
    /// An image that the user can zoom with two fingers (between 1x and 4x) and that goes back to
    /// its size with a double tap.
    /// </summary>
    public class ZoomImage : Image
    {
        private const double MinScale = 1;
        private const double MaxScale = 4;
        private double _startScale = 1;

        public ZoomImage()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);

            var doubleTap = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
            doubleTap.Tapped += (sender, e) => Scale = MinScale;
            GestureRecognizers.Add(doubleTap);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    _startScale = Scale;
                    AnchorX = e.ScaleOrigin.X;
                    AnchorY = e.ScaleOrigin.Y;
                    break;
                case GestureStatus.Running:
                    // e.Scale is the change since the last update, so it is applied to the
                    // current scale.
                    Scale = Math.Max(MinScale, Math.Min(MaxScale, Scale * e.Scale));
                    break;
                case GestureStatus.Canceled:
                    Scale = _startScale;
                    break;
            }
        }
    }
}
