/*
 * Subclasses the Xamarin.Forms Button, adding no members or behavior of its own.
 */
using Xamarin.Forms;

namespace DalvaRio
{
	public class CircleButton : Button
	{
        public CircleButton()
        {
        }
	}
}
