using System.Collections.Generic;

namespace DalvaRio.Models
{
    /// <summary>
    /// What the health summary is opened with: the emergency contacts (the first one is shown) and
    /// the allergy and medicine lists as text. EmergencyContacts starts empty, never null.
    /// </summary>
    public class PartnerModel
    {
        public List<PersonToNotifyWithTrash> EmergencyContacts { get; set; } = new List<PersonToNotifyWithTrash>();
        public string ListOfAllergy { get; set; }
        public string ListOfMedicines { get; set; }
    }
}
