/*
 * Event payload that pairs an ImageSource with its uri string. Both are set once in the
 * constructor and are read-only to other classes.
 */
using System;
using Xamarin.Forms;

namespace DalvaRio.Infra
{
    public class ImageSourceEventArgs : EventArgs
    {
        public ImageSourceEventArgs(ImageSource imageSource, string uri)
        {
            this.ImageSource = imageSource;
            this.Uri = uri;
        }

        public ImageSource ImageSource { get; private set; }
        public string Uri { get; private set; }
    }
}
