/*
 * Subclasses the Xamarin.Forms Picker, adding no members or behavior of its own.
 */
using Xamarin.Forms;

namespace DalvaRio
{
	public class BorderlessPicker : Picker
	{
        public BorderlessPicker()
        {
        }
	}
}
