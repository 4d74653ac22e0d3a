namespace DalvaRio.Models
{
    /// <summary>
    /// Appointment entry identified by IdApointment, with a name and a description.
    /// </summary>
    public class Appointment
    {
        public Appointment()
        {

        }

        public int IdApointment { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
