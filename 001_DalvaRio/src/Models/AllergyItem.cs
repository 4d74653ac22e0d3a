using System.Windows.Input;

namespace DalvaRio.Models
{
    /// <summary>
    /// Allergy row whose name is kept as text, with its own trash command.
    /// </summary>
    public class AllergyItem
    {
        public int Id { get; set; }
        public string Allergy { get; set; }
        public ICommand TapCellTrash { get; set; }
    }
}
