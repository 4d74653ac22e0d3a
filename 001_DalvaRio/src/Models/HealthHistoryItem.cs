/*
 * List row with an id, a text value and an externally assigned tap command.
 */
using Prism.Mvvm;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.Models
{
    public class HealthHistoryItem
    {
        public int Id { get; set; }
        public string Value { get; set; }
        public ICommand TapCellTrash { get; set; }
    }
}
