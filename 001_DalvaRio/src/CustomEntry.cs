/*
 * Subclasses the Xamarin.Forms Entry, adding no members or behavior of its own.
 */
using Xamarin.Forms;

namespace DalvaRio
{
	public class CustomEntry : Entry
	{
        public CustomEntry()
        {
        }
	}
}
