/*
 * List row with an id, a height as text and an externally assigned tap command.
 */
using Prism.Mvvm;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.Models
{
    public class HeightItem
    {
        public int Id { get; set; }
        public string Height { get; set; }
        public ICommand TapCellTrash { get; set; }
    }
}
