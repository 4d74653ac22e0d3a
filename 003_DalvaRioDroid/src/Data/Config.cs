/*
 * SQLite row holding one pedometer on/off flag under an auto-increment key.
 */
using SQLite;

namespace DalvaRio.Droid.Data
{
    public class Config
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public bool OnPedometer { get; set; }
    }
}
