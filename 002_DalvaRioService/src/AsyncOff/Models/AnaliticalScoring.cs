/*
 * Defines a sqlite-net row holding an integer TotalScore tagged with a UserUuid and a PersonUuid.
 * Nothing here makes that pair unique, so one pair can have many rows.
 */
using SQLite;
namespace DalvaRio.Service.AsyncOff.Models
{
    public class AnaliticalScoring
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int TotalScore { get; set; }
        public string UserUuid { get; set; }
        public string PersonUuid { get; set; }
    }
}
