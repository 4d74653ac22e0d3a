/*
 * Defines a sqlite-net row with one on/off pedometer flag for each UserUuid value stored.
 */
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class ConfigPedometerTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public bool OnPedometer { get; set; }
        public string UserUuid { get; set; }
    }
}
