namespace DalvaRio.Models
{
    /// <summary>
    /// Clinic listing data. FullPrice and DalvaRioPrice are separate doubles with no rule tying one
    /// to the other. The Avaliable flags are independent booleans.
    /// </summary>
    public class Clinic
    {
        public Clinic()
        {

        }

        public int IDClinic { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string CareType { get; set; }
        public string CareStart { get; set; }
        public string Image { get; set; }
        public double FullPrice { get; set; }
        public double DalvaRioPrice { get; set; }
        public bool Avaliable10 { get; set; }
        public bool Avaliable11 { get; set; }
        public bool Avaliable12 { get; set; }
        public bool Avaliable13 { get; set; }
    }
}
