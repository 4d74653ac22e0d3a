/*
 * List row with an id, a medicine name and an externally assigned tap command.
 */
using Prism.Mvvm;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.Models
{
    public class MedicineItem
    {
        public int Id { get; set; }
        public string Medicine { get; set; }
        public ICommand TapCellTrash { get; set; }
    }
}
