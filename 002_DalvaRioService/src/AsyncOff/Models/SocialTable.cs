/*
 * Defines a sqlite-net row holding a SocialName string for a UserUuid.
 */
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class SocialTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string SocialName { get; set; }
        public string UserUuid { get; set; }
    }
}
