/*
 * Subclasses the Xamarin.Forms DatePicker, adding no members or behavior of its own.
 */
using Xamarin.Forms;

namespace DalvaRio
{
	public class BorderlessDatePicker : DatePicker
	{
        public BorderlessDatePicker()
        {
        }
	}
}
