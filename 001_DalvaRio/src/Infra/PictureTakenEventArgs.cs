/*
 * Event payload holding one ImageSource, set in the constructor and read-only to other classes.
 */
using System;
using Xamarin.Forms;

namespace DalvaRio.Infra
{
    public class PictureTakenEventArgs : EventArgs
    {
        public PictureTakenEventArgs(ImageSource imageSource)
        {
            this.ImageSource = imageSource;
        }

        public ImageSource ImageSource { get; private set; }
    }
}
