/*
 * Wraps a PersonToNotifyTable row together with a shortened name and a tap command.
 */
using System.Windows.Input;
using DalvaRio.Service.AsyncOff.Models;

namespace DalvaRio.Models
{
    public class PersonToNotifyWithTrash
    {
        public PersonToNotifyTable personToNotifyTable { get; set; }
        public ICommand TapCellTrash { get; set; }
        public string NameReduced { get; set; }
    }
}
